/*
 * Wraps a native barcode handle and reads its contents through calls into RecognitionNative. The
 * struct holds only the native pointer and is passed by value, so each extern call receives that
 * pointer as its argument. Reference counting goes through the explicit iRefCounted members, which
 * SmartPtr uses to retain and release the handle; the getters here call neither. Byte data and
 * encoding ranges are copied into managed arrays, and getDataEncoding frees the native encoding
 * array before it returns.
 */
using System;
using System.Runtime.InteropServices;
using Evsanix.Recognition.Private;

namespace Evsanix.Recognition.Interop {
    /// <summary>
    /// The single pointer field is the whole layout, so the struct marshals as the bare native
    /// pointer; a zero pointer marks an empty barcode.
    /// </summary>
    internal struct ScBarcode : iRefCounted {
        IntPtr nativePtr;

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_retain", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_barcode_retain(ScBarcode obj);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_release", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_barcode_release(ScBarcode obj);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_get_data", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScByteArray sc_barcode_get_data(ScBarcode barcode);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_get_data_encoding_win", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_barcode_get_data_encoding_win(ScBarcode barcode, ref ScEncodingArray array);

        [DllImport("RecognitionNative", EntryPoint = "sc_encoding_array_free", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_encoding_array_free(ScEncodingArray array);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_get_symbology", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern BarcodeSymbology sc_barcode_get_symbology(ScBarcode barcode);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_is_recognized", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScBool sc_barcode_is_recognized(ScBarcode barcode);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_get_location", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScQuadrilateral sc_barcode_get_location(ScBarcode barcode);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_is_gs1_data_carrier", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScBool sc_barcode_is_gs1_data_carrier(ScBarcode barcode);

        [DllImport("RecognitionNative", EntryPoint = "sc_symbology_to_string", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Ansi)]
        static extern IntPtr sc_symbology_to_string(BarcodeSymbology symbology);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_get_composite_flag", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Ansi)]
        static extern CompositeFlag sc_barcode_get_composite_flag(ScBarcode code);

        [DllImport("RecognitionNative", EntryPoint = "sc_barcode_is_color_inverted", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern ScBool sc_barcode_is_color_inverted(ScBarcode code);

        /// <summary>
        /// The tracked-object queries take the barcode handle directly; getType and getId use them
        /// to report which tracked object this barcode is.
        /// </summary>
        [DllImport("RecognitionNative", EntryPoint = "sc_tracked_object_get_type", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern Private.TrackedObjectType sc_tracked_object_get_type(ScBarcode trackedObject);

        [DllImport("RecognitionNative", EntryPoint = "sc_tracked_object_get_id", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern uint sc_tracked_object_get_id(ScBarcode trackedObject);

        public bool isEmpty {
            get { return nativePtr == IntPtr.Zero; }
        }

        /// <summary>
        /// Implemented explicitly, so retain and release are reachable only through iRefCounted, as
        /// SmartPtr calls them.
        /// </summary>
        void iRefCounted.retain() { sc_barcode_retain(this); }

        void iRefCounted.release() { sc_barcode_release(this); }

        public IntPtr Pointer {
            get { return nativePtr; }
        }

        /// <summary>
        /// The fields are never read here; getData asks the native accessors for the size and the
        /// data pointer instead.
        /// </summary>
        internal struct ScByteArray {
            IntPtr ptr;
            uint cb;
            uint flags;

            [DllImport("RecognitionNative", EntryPoint = "sc_byte_array_get_size", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
            static extern uint sc_byte_array_get_size(ScByteArray arr);

            [DllImport("RecognitionNative", EntryPoint = "sc_byte_array_get_data", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
            static extern IntPtr sc_byte_array_get_data(ScByteArray arr);

            public byte[] getData() {
                uint cb = sc_byte_array_get_size(this);

                // cb is unsigned, so only a size of 0 takes this branch; it returns an empty array
                // without touching the data pointer.
                if (cb <= 0)
                    return new byte[0];

                // Copies cb bytes into managed memory, e.g. a native size of 13 gives a 13-byte
                // array that no longer depends on the native buffer.
                byte[] data = new byte[cb];
                Marshal.Copy(sc_byte_array_get_data(this), data, 0, (int)cb);
                return data;
            }
        }

        public byte[] getData() {
            return sc_barcode_get_data(this).getData();
        }

        public ScEncodingRange[] getDataEncoding() {
            // Starts zeroed; the native call fills in the pointer and count by reference.
            var ranges = default(ScEncodingArray);
            sc_barcode_get_data_encoding_win(this, ref ranges);
            // The copy is taken before the free below because getEncodings reads every entry
            // through the array's data pointer.
            var copy = ranges.getEncodings();
            sc_encoding_array_free(ranges);
            return copy;
        }

        public BarcodeSymbology getSymbology() {
            return sc_barcode_get_symbology(this);
        }

        public bool isRecognized() {
            return sc_barcode_is_recognized(this).toBool();
        }

        public ScQuadrilateral getLocation() {
            return sc_barcode_get_location(this);
        }

        public bool isGs1DataCarrier() {
            // Unlike the other ScBool results, this one is compared to zero instead of going
            // through toBool, so any nonzero value counts as true and no exception is thrown.
            return (uint)sc_barcode_is_gs1_data_carrier(this) != 0;
        }

        public string getSymbologyString () {
            return getSymbologyString(getSymbology());
        }

        public static string getSymbologyString(BarcodeSymbology symbology)
        {
            // Reads the returned NUL-terminated ANSI text into a managed string; a zero pointer
            // gives null.
            return Marshal.PtrToStringAnsi(sc_symbology_to_string(symbology));
        }

        public CompositeFlag getCompositeFlag()
        {
            return sc_barcode_get_composite_flag(this);
        }

        public bool getIsColorInverted ()
        {
            return sc_barcode_is_color_inverted(this).toBool();
        }

        public Private.TrackedObjectType getType ()
        {
            return sc_tracked_object_get_type(this);
        }

        public uint getId ()
        {
            return sc_tracked_object_get_id(this);
        }
    }
}
