/*
 * Exposes a native scanner session's result lists as arrays of Barcode objects. Each getter takes
 * a native barcode array and runs it through codes to build managed barcodes. It materializes the
 * result before the array is released. Clear empties the session's results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    public class BarcodeScannerSession : IDisposable
    {
        SmartPtr<ScBarcodeScannerSession> m_session;
        internal ScBarcodeScannerSession session {get{return m_session.value;}}

        internal BarcodeScannerSession(ScBarcodeScannerSession session)
        {
            m_session = new SmartPtr<ScBarcodeScannerSession> (session, true);
        }

        public void Dispose() {
            m_session.Dispose ();
        }

        /// <summary>
        /// Lazy iterator over a native array: each item pointer is disposed right after its Barcode
        /// is built, so the caller must keep the array alive until enumeration ends. An empty array
        /// yields nothing.
        /// </summary>
        internal static IEnumerable<Barcode> codes(ScBarcodeArray arr)
        {
            var cnt = arr.getSize ();
            for (uint i = 0; i < cnt; ++i) {
                Barcode b;
                using (var ptr = arr.getItemAt(i)) {
                    b = new Barcode (ptr.value);
                }
                yield return b;
            }
        }

        public IEnumerable<Barcode> GetNewlyRecognizedCodes() {
            using (var arr = session.getNewlyRecognizedCodes()) {
                return codes (arr.value).ToArray(); // Make sure 'arr' is alive while 'codes' are enumerated
            }
        }

        public IEnumerable<Barcode> GetNewlyLocalizedCodes() {
            using (var arr = session.getNewlyLocalizedCodes()) {
                return codes(arr.value).ToArray(); // Make sure 'arr' is alive while 'codes' are enumerated
            }
        }

        public IEnumerable<Barcode> GetAllRecognizedCodes() {
            using (var arr = session.getAllRecognizedCodes()) {
                return codes(arr.value).ToArray(); // Make sure 'arr' is alive while 'codes' are enumerated
            }
        }

        public void Clear()
        {
            session.clear();
        }
    }
}
