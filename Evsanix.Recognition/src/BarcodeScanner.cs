/*
 * Owns a native barcode scanner and the session wrapper it hands out, created together from a
 * recognition context and settings. Settings can be reapplied later, and setup can be awaited or
 * polled.
 */
namespace Evsanix.Recognition
{
    using System;
    using Evsanix.Recognition.Interop;

    public class BarcodeScanner : IDisposable
    {
        SmartPtr<ScBarcodeScanner> m_scanner;
        BarcodeScannerSession m_session;

        ScBarcodeScanner scanner { get { return m_scanner.value; } }

        bool m_disposed;

        public void Dispose() {
            this.Dispose (true);
            GC.SuppressFinalize (this);
        }

        ~BarcodeScanner() {
            this.Dispose (false);
        }

        /// <summary>
        /// Runs once; later calls return at once. Only an explicit Dispose releases the session and
        /// the scanner, the session first; the finalizer path releases nothing.
        /// </summary>
        void Dispose (bool disposing) {
            if (m_disposed) {
                return;
            }
            m_disposed = true;

            if (disposing) {
                m_session.Dispose();
                m_scanner.Dispose();
            }
        }

        public BarcodeScanner(RecognitionContext context, BarcodeScannerSettings settings)
        {
            m_scanner = ScBarcodeScanner.create (context.context, settings.settings);
            m_session = new BarcodeScannerSession (scanner.getSession());
        }

        public void ApplySettings(BarcodeScannerSettings settings)
        {
            scanner.applySettings(settings.settings);
        }

        public BarcodeScannerSession Session { get { return m_session; } }

        /// <summary>
        /// Blocks the caller until native setup finishes; IsSetupComplete checks the same state
        /// without waiting.
        /// </summary>
        public void WaitForSetupCompleted()
        {
            scanner.waitForSetupCompleted();
        }

        public bool IsSetupComplete { get { return scanner.isSetupComplete(); } }
    }
}
