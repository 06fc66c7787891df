/*
 * Native string view; GetString reads ANSI text up to the first NUL and ignores length and flags.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    internal struct ScData {
        public IntPtr data;
        public uint length;
        public ushort flags;

        public string GetString()
        {
            return Marshal.PtrToStringAnsi(data);
        }
    }
}
