/*
 * Wraps one native barcode result as an immutable managed object. The internal constructor reads
 * every property from an ScBarcode once and turns its encoding ranges into EncodingRange values,
 * so the object stays usable after the native item is released. Data is decoded from RawData and
 * the encoding ranges on each read, and ToString builds a short summary from it.
 */
using System;
using System.Text;
using Evsanix.Recognition.Interop;
using System.Linq;

namespace Evsanix.Recognition
{

    public class Barcode
    {
        public readonly bool IsRecognized;
        public readonly BarcodeSymbology Symbology;
        public readonly Quad Location;
        public readonly byte[] RawData;
        public readonly bool IsGs1DataCarrier;
        public readonly CompositeFlag CompositeFlag;

        // Unique and constant within a frame, allows matching codes from multiple sequential frames etc.
        public readonly Int64 UniqueId;

        public readonly EncodingRange[] DataEncoding;
        public readonly bool IsColorInverted;

        /// <summary>
        /// Decodes each encoding range with its own code page and joins the pieces in order. For
        /// example, ranges [0,3) and [3,7) give the text of bytes 0 to 2 followed by bytes 3 to 6.
        /// An empty range list yields an empty string. If any range fails, for an unknown code page
        /// or bounds outside RawData, the whole raw array is decoded as UTF-8 instead.
        /// </summary>
        public String Data
        {
            get {
                var encRanges = DataEncoding;
                var sb = new StringBuilder();

                try {
                    foreach (var enc in encRanges) {
                        var encCodepage = Encoding.GetEncoding(enc.Encoding);
                        string s = encCodepage.GetString(RawData, (int)enc.Start, (int)(enc.End - enc.Start));
                        sb.Append(s);
                    }
                    return sb.ToString();
                } catch (Exception) {
                    return Encoding.UTF8.GetString(RawData, 0, RawData.Length);
                }
            }
        }

        internal Barcode(ScBarcode native)
        {

            IsRecognized = native.isRecognized();
            Symbology = native.getSymbology();
            Location = new Quad(native.getLocation());
            RawData = native.getData();
            CompositeFlag = native.getCompositeFlag();
            IsGs1DataCarrier = native.isGs1DataCarrier();

            // The id is the native object's address, taken while that object is alive.
            UniqueId = native.Pointer.ToInt64();

            DataEncoding = native.getDataEncoding().Select((ScEncodingRange e) => { return new EncodingRange(e); }).ToArray();
            IsColorInverted = native.getIsColorInverted();
        }

        public string SymbologyString { get { return ScBarcode.getSymbologyString(Symbology); } }

        public override string ToString()
        {
            var name = Symbology.ToString();
            if (!IsRecognized) {
                return name + ": not recognized";
            }

            if (Data == null || Data.Length < 1) {
                return name + ": empty value";
            }

            return String.Format("{0}: {1} bytes, \"{2}\"", name, Data.Length, Data);
        }
    }
}
