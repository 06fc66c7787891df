/*
 * Result of processing one frame: a status and a frame id, with the status text looked up in
 * native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    /// <summary>
    /// The values are implicit and run from 0 for UNKNOWN through 11 for the 403 failure, with
    /// SUCCESS at 1, so the members must stay in this order to match the native codes.
    /// </summary>
    internal enum ScContextStatusFlag : int {
        SC_RECOGNITION_CONTEXT_STATUS_UNKNOWN,
        SC_RECOGNITION_CONTEXT_STATUS_SUCCESS,
        SC_RECOGNITION_CONTEXT_STATUS_INTERNAL_ERROR,
        SC_RECOGNITION_CONTEXT_STATUS_FRAME_SEQUENCE_NOT_STARTED,
        SC_RECOGNITION_CONTEXT_STATUS_UNSUPPORTED_IMAGE_DATA,
        SC_RECOGNITION_CONTEXT_STATUS_INCONSISTENT_IMAGE_DATA,
        SC_RECOGNITION_CONTEXT_STATUS_NO_NETWORK_CONNECTION,
        SC_RECOGNITION_CONTEXT_STATUS_LICENSE_FILE_EXPIRED,
        SC_RECOGNITION_CONTEXT_STATUS_LICENSE_FILE_IO_ERROR,
        SC_RECOGNITION_CONTEXT_STATUS_LICENSE_VALIDATION_FAILED,
        SC_RECOGNITION_CONTEXT_STATUS_LICENSE_VALIDATION_FAILED_400,
        SC_RECOGNITION_CONTEXT_STATUS_LICENSE_VALIDATION_FAILED_403,
    }

    internal struct ScProcessFrameResult {
        public ScContextStatusFlag status;
        public uint frame_id;

        [DllImport("RecognitionNative", EntryPoint = "sc_context_status_flag_get_message", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern IntPtr sc_context_status_flag_get_message(ScContextStatusFlag status);

        /// <summary>
        /// Turns the native message for the current status into a managed string.
        /// </summary>
        internal string getMessage() {
            return Marshal.PtrToStringAnsi(sc_context_status_flag_get_message(status));
        }
    }
}
