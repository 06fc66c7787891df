using System;
using System.Collections.Generic;

namespace Evsanix.Recognition.MediaFoundation {
    /// <summary>
    /// Media Foundation video subtype GUIDs: a FOURCC or D3DFORMAT code in the first field,
    /// followed by the common base {XXXXXXXX-0000-0010-8000-00AA00389B71}.
    /// </summary>
    public static class MFMediaType {
        static Guid subtype(uint fourCC) {
            return new Guid((int)fourCC, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        }

        public static readonly Guid RGB24 = subtype(20);
        public static readonly Guid YUY2 = subtype(0x32595559);
        public static readonly Guid UYVY = subtype(0x59565955);
        public static readonly Guid NV12 = subtype(0x3231564E);
        public static readonly Guid I420 = subtype(0x30323449);

        static readonly Dictionary<Guid, string> s_names = new Dictionary<Guid, string> {
            { RGB24, "RGB24" }, { YUY2, "YUY2" }, { UYVY, "UYVY" }, { NV12, "NV12" }, { I420, "I420" },
        };

        /// <summary>
        /// The subtype's name for log text; an unknown subtype gives the GUID's text.
        /// </summary>
        public static string resolveName(Guid subtype) {
            string name;
            return s_names.TryGetValue(subtype, out name) ? name : subtype.ToString();
        }
    }
}
