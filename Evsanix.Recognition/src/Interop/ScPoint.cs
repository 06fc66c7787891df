/*
 * Integer point in native sequential layout; ToString gives "{ 3, 4 }" for x=3, y=4, because the
 * doubled braces print as literal braces.
 */
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct ScPoint
    {
        public int x;
        public int y;

        public override string ToString()
        {
            return string.Format("{{ {0}, {1} }}", x, y);
        }
    }
}
