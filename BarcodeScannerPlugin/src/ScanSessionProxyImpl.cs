/*
 * Wraps a ScanSession and exposes its code lists as lists of BarcodeProxy wrappers. The lists are
 * snapshots taken by Update. Until Update is first called, the three properties return null.
 * Between calls they keep the codes from the last Update, even if the session has changed since.
 */
using System.Collections.Generic;
using System.Linq;
using Evsanix.Recognition;
using Evsanix.BarcodePicker;

namespace BarcodeScannerPlugin
{
    public sealed class ScanSessionProxyImpl
    {
        private ScanSession m_session;
        internal ScanSessionProxyImpl(ScanSession session)
        {
            m_session = session;
        }
        internal ScanSession Session
        {
            get { return m_session; }
        }

        private List<BarcodeProxy> m_allRecognizedCodes;
        private List<BarcodeProxy> m_newlyRecognizedCodes;
        private List<BarcodeProxy> m_newlyLocalizedCodes;

        /// <summary>
        /// Builds a new list on each call by wrapping every barcode, so lists handed out earlier
        /// are never altered by a later Update.
        /// </summary>
        private List<BarcodeProxy> toList(IEnumerable<Barcode> codes)
        {
            return (from c in codes select new BarcodeProxy(c)).ToList();
        }

        public IReadOnlyList<BarcodeProxy> NewlyRecognizedCodes
        {
            get { return m_newlyRecognizedCodes; }
        }
        public IReadOnlyList<BarcodeProxy> NewlyLocalizedCodes
        {
            get { return m_newlyLocalizedCodes; }
        }
        public IReadOnlyList<BarcodeProxy> AllRecognizedCodes
        {
            get { return m_allRecognizedCodes; }
        }

        internal void Update()
        {
            m_allRecognizedCodes = toList(m_session.AllRecognizedCodes);
            m_newlyLocalizedCodes = toList(m_session.NewlyLocalizedCodes);
            m_newlyRecognizedCodes = toList(m_session.NewlyRecognizedCodes);
        }
    }
}
