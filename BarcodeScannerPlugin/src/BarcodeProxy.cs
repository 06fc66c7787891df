/*
 * Exposes a wrapped Barcode through read-only properties for a Windows Runtime interface, turning
 * its raw data and composite flag into int values.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Windows.Foundation.Metadata;
using Windows.Foundation;
using Evsanix.Recognition;
using Evsanix.BarcodePicker;

namespace BarcodeScannerPlugin
{
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(16777216)]
    public sealed class BarcodeProxy : IBarcodeProxyClass
    {
        Barcode m_barcode;

        /// <summary>
        /// The constructor is internal, so only code in this assembly creates proxies; the barcode
        /// is stored as given with no null check, so a null here makes every getter throw.
        /// </summary>
        internal BarcodeProxy(Barcode barcode)
        {
            m_barcode = barcode;
        }

        public string Symbology
        {
            get
            {
                return m_barcode.SymbologyString;
            }
        }

        public string Data
        {
            get
            {
                return m_barcode.Data;
            }
        }

        public int[] RawData
        {
            get
            {
                // Builds a new array on each read by casting every raw element to int, so changes
                // to the returned array never reach the barcode.
                return (from x in m_barcode.RawData select (int) x).ToArray();
            }
        }

        public int CompositeFlag
        {
            get
            {
                return (int) m_barcode.CompositeFlag;
            }
        }

        public bool Gs1DataCarrier
        {
            get
            {
                return m_barcode.IsGs1DataCarrier;
            }
        }

        public bool IsRecognized
        {
            get
            {
                return m_barcode.IsRecognized;
            }
        }

        public long UniqueId
        {
            get
            {
                return m_barcode.UniqueId;
            }
        }
    }
}
