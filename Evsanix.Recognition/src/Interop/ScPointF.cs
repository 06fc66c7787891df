/*
 * Float point in native sequential layout; ToString prints the doubled braces as literal ones,
 * e.g. "{ 1, 2 }" for x=1, y=2.
 */
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct ScPointF
    {
        public float x;
        public float y;

        public override string ToString()
        {
            return string.Format("{{ {0}, {1} }}", x, y);
        }
    }
}
