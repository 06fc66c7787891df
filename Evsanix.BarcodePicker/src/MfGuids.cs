/*
 * Reads Media Foundation attributes from a WinRT MediaPropertySet by their attribute GUIDs, and
 * holds the GUID keys the picker looks up. The extension methods unpack values stored either as a
 * GUID or as two 32-bit halves of one 64-bit integer.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Media.MediaProperties;

namespace Evsanix.BarcodePicker {
    /// <summary>
    /// This file contains the Media Foundation apis that are not
    /// accessible via WinRT.
    /// 
    /// Please see the Windows SDK for more details on how to
    /// use and implement these APIs.
    /// </summary>

    static class MfGuids {
        static private Guid guid(UInt32 a, UInt16 b, UInt16 c, byte d, byte e, byte f, byte g, byte h, byte i, byte j, byte k) {
            // The casts keep the bit pattern, so unsigned hex literals fit the signed parameters
            // of the Guid constructor.
            return new Guid((int)a, (short)b, (short)c, d, e, f, g, h, i, j, k);
        }
        
        static public Guid getGuid(this MediaPropertySet mt, Guid key) {
            object v;
            // A missing key gives Guid.Empty rather than an exception, so callers can compare the
            // result directly against a known GUID.
            if (! mt.TryGetValue(key, out v)) {
                return Guid.Empty;
            }
            return (Guid) v;
        }

        static public void getSize(this MediaPropertySet mt, Guid key, out uint width, out uint height) {
            // The high 32 bits hold the width and the low 32 bits the height: 640x480 is stored as
            // 0x00000280000001E0.
            ulong sz = (ulong) mt[key];
            width = (uint) (sz >> 32);
            height = (uint) sz;
        }

        static public double getRate(this MediaPropertySet mt, Guid key) {
            ulong rate = (ulong) mt[key];
            // The numerator sits in the high half and the denominator in the low half, so 30000
            // over 1001 gives about 29.97.
            uint n = (uint) (rate >> 32);
            uint d = (uint) rate;
            return n / (double) d;
        }

        static public readonly Guid MF_MT_MAJOR_TYPE = guid(0x48eba18e, 0xF8C9, 0x4687, 0xBF, 0x11, 0x0A, 0x74, 0xC9, 0xF9, 0x6A, 0x8F);
        static public readonly Guid MFMediaType_Video = guid(0x73646976, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        static public readonly Guid MF_MT_SUBTYPE = guid(0xf7e34c9a, 0x42e8, 0x4714, 0xB7, 0x4B, 0xCB, 0x29, 0xD7, 0x2C, 0x35, 0xE5);
        static public readonly Guid MF_MT_FRAME_SIZE = guid(0x1652c33d, 0xD6B2, 0x4012, 0xB8, 0x34, 0x72, 0x03, 0x08, 0x49, 0xA3, 0x7D);
        static public readonly Guid MF_MT_FRAME_RATE = guid(0xc459a2e8, 0x3d2c, 0x4e44, 0xb1, 0x32, 0xfe, 0xe5, 0x15, 0x6c, 0x7b, 0xb0);
        static public readonly Guid MF_MT_INTERLACE_MODE = guid(0xe2724bb8, 0xe676, 0x4806, 0xb4, 0xb2, 0xa8, 0xd6, 0xef, 0xb4, 0x4c, 0xcd);
        static public readonly Guid MF_MT_SAMPLE_SIZE = guid(0xDAD3AB78, 0x1990, 0x408b, 0xBC, 0xE2, 0xEB, 0xA6, 0x73, 0xDA, 0xCC, 0x10);
        static public readonly Guid MF_MT_DEFAULT_STRIDE = guid(0x644b4e48, 0x1e02, 0x4516, 0xb0, 0xeb, 0xc0, 0x1c, 0xa9, 0xd4, 0x9a, 0xc6);
    }
}
