/*
 * Drives barcode recognition over a stream of frames and reports results through three events. All
 * instances share one static recognition context and scanner, which the first instance creates
 * with the client's key, temp folder and id; later instances only apply their settings to it.
 * Callers must call beginScanning before processFrame. processFrame applies any pending settings,
 * processes the frame and raises the events while holding syncRoot, so frames from different
 * threads are handled one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    public class Recognizer : IDisposable
    {
        private static RecognitionContext s_context;
        private static BarcodeScanner s_scanner;

        private readonly iRecognizerClient m_client;
        private readonly RecognitionContext m_context;
        private readonly BarcodeScanner m_scanner;

        private BarcodeScannerSettings m_nextSettings;

        private readonly Object syncRoot = new Object();

        private FrameSequence m_sequence;

        public Recognizer(iRecognizerClient client, BarcodeScannerSettings initialSettings)
        {
            m_client = client;

            // When no settings are given, temporary defaults are created here and disposed below
            // once applied; caller-supplied settings stay owned by the caller.
            var settings = initialSettings ?? new BarcodeScannerSettings();
            if (s_context == null || s_scanner == null) {
                s_context = new RecognitionContext(m_client.apiKey, m_client.tempFolderPath, m_client.externalId);
                s_scanner = new BarcodeScanner(s_context, settings);
            } else {
                s_scanner.ApplySettings(settings);
            }

            if (initialSettings == null) {
                settings.Dispose();
            }

            m_context = s_context;
            m_scanner = s_scanner;
        }

        /// <summary>
        /// Ends the frame sequence and drops pending settings, leaving the shared static scanner
        /// and context alive for other instances.
        /// </summary>
        public void Dispose()
        {
            endScanning();

            if (m_nextSettings != null) {
                m_nextSettings.Dispose();
                m_nextSettings = null;
            }
        }


        /// <summary>
        /// Stores a clone, so the caller keeps ownership of its settings. The swap is atomic
        /// without the lock. A clone still waiting is disposed, so only the most recent settings
        /// reach the scanner at the next processFrame.
        /// </summary>
        public void applySettings(BarcodeScannerSettings settings)
        {
            var old = System.Threading.Interlocked.Exchange(ref m_nextSettings, settings.Clone());
            if (old != null) {
                old.Dispose();
            }
        }

        public event BarcodesHandler onRecognized;

        public event BarcodesHandler onNewlyLocated;

        public event BarcodesHandler onNewlyRecognized;

        public BarcodeScannerSession session { get { return m_scanner.Session; } }


        /// <summary>
        /// endScanning takes syncRoot again, but the lock is reentrant, so the nested call does not
        /// block. Results from an earlier run are cleared before the new frame sequence starts.
        /// </summary>
        public void beginScanning()
        {
            lock (syncRoot) {
                endScanning();

                m_scanner.Session.Clear();
                m_sequence = m_context.StartFrameSequence();
            }
        }

        public void processFrame(ImageDescription description, byte[] data)
        {
            lock (syncRoot) {
                if (m_sequence == null) {
                    throw new System.Exception("You must call beginScanning before processing frames.");
                }
                applyPendingSettings();
                m_sequence.ProcessFrame(description, data);

                raiseEvents();
            }
        }

        private void applyPendingSettings()
        {
            var newSettings = System.Threading.Interlocked.Exchange(ref m_nextSettings, null);
            if (newSettings != null) {
                m_scanner.ApplySettings(newSettings);
                newSettings.Dispose();
            }
        }

        public void processFrame(ImageDescription description, IntPtr data)
        {
            lock (syncRoot) {
                if (m_sequence == null) {
                    throw new System.Exception("You must call beginScanning before processing frames.");
                }
                applyPendingSettings();
                m_sequence.ProcessFrame(description, data);

                raiseEvents();
            }
        }

        /// <summary>
        /// Fires in a fixed order on the thread that called processFrame: all recognized codes,
        /// then newly located, then newly recognized.
        /// </summary>
        private void raiseEvents()
        {
            invoke(onRecognized, m_scanner.Session.GetAllRecognizedCodes);
            invoke(onNewlyLocated, m_scanner.Session.GetNewlyLocalizedCodes);
            invoke(onNewlyRecognized, m_scanner.Session.GetNewlyRecognizedCodes);
        }

        /// <summary>
        /// Results are only fetched when the event has subscribers, and the handler is skipped when
        /// the list is empty. The return value is the number of codes delivered, or zero otherwise.
        /// </summary>
        private int invoke(BarcodesHandler handler, Func<IEnumerable<Barcode>> func)
        {
            if (handler == null) {
                return 0;
            }

            var codes = func().ToArray();
            if (codes.Length == 0) {
                return 0;
            }
            handler.Invoke(this, codes);
            return codes.Length;
        }

        public void endScanning()
        {
            lock (syncRoot) {
                if (m_sequence != null) {
                    m_sequence.Dispose();
                    m_sequence = null;
                }
            }
        }
    }
}
