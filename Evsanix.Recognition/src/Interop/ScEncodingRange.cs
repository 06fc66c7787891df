/*
 * Native encoding ranges: each entry pairs an encoding name with Start and End values, and
 * ScEncodingArray copies a contiguous native array of them into managed structs.
 */
using System;
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    internal struct ScEncodingRange {
        public ScData Encoding;
        public uint Start;
        public uint End;

        [DllImport("RecognitionNative", EntryPoint = "sc_encoding_range_free", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        static extern void sc_encoding_range_free(ScEncodingRange encoding_range);
    }

    internal struct ScEncodingArray {
        IntPtr data;
        uint size;

        public ScEncodingRange[] getEncodings()
        {
            var ranges = new ScEncodingRange[size];
            var pos = data;
            // Steps by the managed size s of one entry, e.g. size 3 reads at data, data+s and
            // data+2s; size 0 returns an empty array without reading data.
            for (uint i = 0; i < size; ++i) {
                ranges[i] = (ScEncodingRange)Marshal.PtrToStructure(pos, typeof(ScEncodingRange));
                pos += Marshal.SizeOf(typeof(ScEncodingRange));
            }
            return ranges;
        }
    }
}
