/*
 * Holds a native error message and code; getMessage reads the text, and free releases it through
 * native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    internal struct ScError {
        IntPtr message;
        uint code;

        [DllImport("RecognitionNative", EntryPoint = "sc_error_free", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_error_free(ref ScError error);

        internal string getMessage() {
            return Marshal.PtrToStringAnsi(message);
        }

        /// <summary>
        /// The fields are zeroed after the native free, so a later getMessage returns null instead
        /// of reading released memory.
        /// </summary>
        internal void free() {
            sc_error_free(ref this);
            message = IntPtr.Zero;
            code = 0;
        }
    }
}
