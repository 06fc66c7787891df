/*
 * Native data buffer with a pointer, a size_t length and flags; Release frees it through native
 * code.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    internal struct SpData {
        public IntPtr data;
        public UIntPtr length;
        public ushort flags;

        [DllImport("RecognitionNative", EntryPoint = "sp_data_free", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sp_data_free(SpData data);

        static SpData empty = new SpData { data = IntPtr.Zero };
        public static SpData Empty { get { return empty; } }

        public static void Release(SpData data)
        {
            sp_data_free(data);
        }

        /// <summary>
        /// Reads up to the first NUL as ANSI and ignores length.
        /// </summary>
        public string GetString()
        {
            return Marshal.PtrToStringAnsi(data);
        }

        /// <summary>
        /// Copies exactly length bytes, e.g. length 4 gives a 4-byte array, so embedded NULs
        /// survive here but not in GetString.
        /// </summary>
        public byte[] GetData()
        {
            var array = new byte[(uint)length];
            Marshal.Copy(data, array, 0, array.Length);
            return array;
        }
    }
}
