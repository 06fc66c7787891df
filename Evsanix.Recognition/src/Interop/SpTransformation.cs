/*
 * Drives native data transformations through a handle struct that uses explicit Create and Release
 * instead of reference counting. A transformation is created with or without a recognition context
 * and loaded with FromJson. Transform then turns an array of SpTransformationData inputs into one
 * result filled by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    internal struct SpTransformation {
        IntPtr nativePtr;

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_new_with_context", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpTransformation sp_transformation_new_with_context(ScRecognitionContext context, ref ScContextStatusFlag status);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_new", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpTransformation sp_transformation_new();

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_free", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sp_transformation_free(SpTransformation transformation);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_transform_data", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScBool sp_transformation_transform_data(SpTransformation transformation, SpTransformationData[] inputs, uint inputs_length, ref SpTransformationData result);

        [DllImport("RecognitionNative", EntryPoint = "sp_transformation_from_json", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern SpData sp_transformation_from_json(SpTransformation transformation, byte[] json_str, uint length);


        /// <summary>
        /// The context variant reports its outcome through status in addition to returning the
        /// handle.
        /// </summary>
        public static SpTransformation Create(ScRecognitionContext context, ref ScContextStatusFlag status)
        {
            return sp_transformation_new_with_context(context, ref status);
        }

        public static SpTransformation Create()
        {
            return sp_transformation_new();
        }

        public static void Release(SpTransformation transformation)
        {
            sp_transformation_free(transformation);
        }

        public static bool Transform(SpTransformation transformation, SpTransformationData[] inputs, ref SpTransformationData result)
        {
            // The array length is passed separately because native code receives only the element
            // pointer; the ScBool result goes through toBool, so any value other than 0 or 1
            // throws.
            ScBool ok = sp_transformation_transform_data(transformation, inputs, (uint)inputs.Length, ref result);
            return ok.toBool();
        }

        public static void FromJson (SpTransformation transformation, string json) {
            var jsonBytes = json.utf8();
            // jsonBytes ends with a NUL, so the passed length excludes it: "{}" becomes 3 bytes
            // with length 2.
            var err = sp_transformation_from_json(transformation, jsonBytes, (uint)(jsonBytes.Length - 1));
            // The returned error text is copied into a managed string before Release frees the
            // buffer; a null or empty result means the JSON was accepted.
            var str = err.GetString();
            SpData.Release(err);
            if (!string.IsNullOrEmpty(str)) {
                throw new FormatException(str);
            }
        }
    }
}
