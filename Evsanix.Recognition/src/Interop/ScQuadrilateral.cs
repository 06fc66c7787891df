/*
 * Four integer corners, top left then clockwise, laid out sequentially like the native struct.
 */
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    [StructLayout (LayoutKind.Sequential)]
    internal struct ScQuadrilateral {
        public ScPoint top_left;
        public ScPoint top_right;
        public ScPoint bottom_right;
        public ScPoint bottom_left;
    }
}
