/*
 * Handle to one native transformation value, created from a type name, a string and raw bytes, and
 * freed with Release. SpTransformation.Transform takes an array of these as inputs and fills one
 * as its result. IsValid, GetErrorMessage, GetType, GetStringValue and GetByteValue inspect a
 * value, and each getter returns a native SpData. Empty is a handle with a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    internal struct SpTransformationData {
        IntPtr nativePtr;

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_new", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Ansi)]
        static extern SpTransformationData sp_transformation_data_new(byte[] type, byte[] str, uint str_length, byte[] raw, uint raw_length);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_free", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sp_transformation_data_free(SpTransformationData data);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_is_ok", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScBool sp_transformation_data_is_ok(SpTransformationData data);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_get_error_message", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpData sp_transformation_data_get_error_message(SpTransformationData data);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_get_type", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpData sp_transformation_data_get_type(SpTransformationData data);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_get_string_value", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpData sp_transformation_data_get_string_value(SpTransformationData data);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_data_get_byte_value", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpData sp_transformation_data_get_byte_value(SpTransformationData data);

        static SpTransformationData empty = new SpTransformationData { nativePtr = IntPtr.Zero };
        public static SpTransformationData Empty { get { return empty; } }

        public static SpTransformationData Create (string type, string str, byte[] raw)
        {
            // The type goes as NUL-terminated bytes with no length, str gets a length that
            // excludes its terminator, and raw gets its full length: str "12" becomes 3 bytes with
            // length 2, and a 5-byte raw passes 5.
            var strBytes = str.utf8();
            return sp_transformation_data_new(type.utf8(), strBytes, (uint)(strBytes.Length - 1), raw, (uint)raw.Length);
        }

        public static void Release(SpTransformationData data)
        {
            sp_transformation_data_free(data);
        }

        /// <summary>
        /// Goes through toBool, so a native value other than 0 or 1 throws ArgumentException.
        /// </summary>
        public static bool IsValid(SpTransformationData data)
        {
            return sp_transformation_data_is_ok(data).toBool();
        }

        /// <summary>
        /// Error text and values come back as SpData; GetString or GetData on the result reads
        /// them.
        /// </summary>
        public static SpData GetErrorMessage (SpTransformationData data)
        {
            return sp_transformation_data_get_error_message(data);
        }

        /// <summary>
        /// This is static and takes a parameter, so it is a separate overload from object.GetType
        /// and is called as SpTransformationData.GetType(data).
        /// </summary>
        public static SpData GetType (SpTransformationData data)
        {
            return sp_transformation_data_get_type(data);
        }

        public static SpData GetStringValue (SpTransformationData data)
        {
            return sp_transformation_data_get_string_value(data);
        }

        public static SpData GetByteValue (SpTransformationData data)
        {
            return sp_transformation_data_get_byte_value(data);
        }
    }
}
