/*
 * Connects a camera feed to recognition. haveFrame accepts a frame only when no recognition is in
 * flight, stores its pointer and row length, and starts recognizeFrame on the thread pool.
 * recognizeFrame copies the frame into a tightly packed buffer through a native routine and passes
 * it to the Recognizer. Frames that arrive while recognition runs are dropped and only counted.
 * syncRoot guards the frame pointer, the busy flags and the FPS counters, which getStats turns
 * into a snapshot. The instance owns both the recognizer it creates and the image format it is
 * given, and disposes both.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Evsanix.Recognition.Utils;

namespace Evsanix.Recognition
{
    public class Scanner : IDisposable
    {

        /// <summary>
        /// With PreserveSig off, a failing HRESULT from the native copy becomes an exception, which
        /// recognizeFrame catches and reports through onFail.
        /// </summary>
        [DllImport("RecognitionNative", ExactSpelling = true, PreserveSig = false)]
        static extern void ReadFrameToBitmap(int height,
            IntPtr frameData, int sourceStride,
            byte[] dest, int destStride);

        private readonly ImageDescription m_imageFormat;
        private readonly Recognizer m_recognizer;

        private readonly int m_cbFrame;
        private readonly byte[] buffRecognize;
        private IntPtr m_imageData = IntPtr.Zero;
        private byte[] buffDisplay;

        // Internal processing state
        private readonly FpsCounter counterWebcam = new FpsCounter(32);
        private readonly FpsCounter counterRecognize = new FpsCounter(4);
        private readonly FpsCounter counterPreview = new FpsCounter(32);

        /// <summary>
        /// True while no recognition is running; haveFrame clears it to claim the single
        /// recognition slot, and recognizeFrame sets it back when done.
        /// </summary>
        private bool recognitionDone = true;
        private bool displayDone = true;

        private readonly Object syncRoot = new Object();

        private readonly int height;
        private readonly int sourceStride;
        private readonly int destStride;

        private bool m_isReadyForData;

        private int m_bytesPerRow;

        public Func<byte[], Task> displayFrame;

        public Scanner(iRecognizerClient client, int sourceStride, ImageDescription recognitionFormat, BarcodeScannerSettings settings = null)
        {
            m_recognizer = new Recognizer(client, settings);
            m_imageFormat = recognitionFormat;

            // Source sizes (e.g. webcamera's)
            m_cbFrame = (int)recognitionFormat.MemorySize;
            height = (int)recognitionFormat.Height;
            this.sourceStride = sourceStride;

            // *Always* tightly packed
            destStride = (int)recognitionFormat.GetStride();

            // Allocated once and reused for every frame, since the recognitionDone flag lets only
            // one copy and recognition run at a time.
            buffRecognize = new byte[m_cbFrame];
        }

        public void Dispose()
        {
            m_recognizer.Dispose();
            m_imageFormat.Dispose();
        }

        public void applySettings(BarcodeScannerSettings newSettings)
        {
            m_recognizer.applySettings(newSettings);
        }

        public event BarcodesHandler onRecognized {
            add { m_recognizer.onRecognized += value; }
            remove { m_recognizer.onRecognized -= value; }
        }

        public event BarcodesHandler onNewlyLocated {
            add { m_recognizer.onNewlyLocated += value; }
            remove { m_recognizer.onNewlyLocated -= value; }
        }

        /// <summary>
        /// Reports whether haveFrame would accept a frame right now.
        /// </summary>
        public Boolean isReadyForSample()
        {
            return recognitionDone;
        }

        public event BarcodesHandler onNewlyRecognized {
            add { m_recognizer.onNewlyRecognized += value; }
            remove { m_recognizer.onNewlyRecognized -= value; }
        }

        public event RecognitionFailedDelegate onFail;

        /// <summary>
        /// Clearing the pointer makes a recognition task that is still queued drop its frame
        /// instead of reading it after the new run begins.
        /// </summary>
        public void beginScanning()
        {
            lock (syncRoot) {
                m_imageData = IntPtr.Zero;
                m_recognizer.beginScanning();
            }
        }

        public void endScanning()
        {
            lock (syncRoot) {
                m_imageData = IntPtr.Zero;
                m_recognizer.endScanning();
                counterWebcam.clear();
                counterRecognize.clear();
                counterPreview.clear();
            }
        }

        /// <summary>
        /// The frame memory behind frameData must stay readable until the queued task has copied
        /// it, since only the pointer is kept. A bytesPerRow of zero means rows have the packed
        /// stride of the recognition format, e.g. 1920 for 640-wide RGB.
        /// </summary>
        public void haveFrame(IntPtr frameData, int bytesPerRow)
        {
            lock (syncRoot) {
                counterWebcam.tick();
                if (recognitionDone) {
                    recognitionDone = false;
                    m_imageData = frameData;
                    m_bytesPerRow = bytesPerRow == 0 ? (int)m_imageFormat.GetStride() : bytesPerRow;
                    Task.Run(this.recognizeFrame);
                }
            }
        }


        private void recognizeFrame()
        {
            try {
                lock (syncRoot) {
                    // A zero pointer, set by beginScanning or endScanning, means the queued frame is
                    // no longer wanted. Holding syncRoot keeps the pointer from being cleared
                    // between this check and the copy. Recognition itself runs outside this lock.
                    if (m_imageData == IntPtr.Zero) {
                        return;
                    }
                    ReadFrameToBitmap(height, m_imageData, m_bytesPerRow, buffRecognize, destStride);
                }
                m_recognizer.processFrame(m_imageFormat, buffRecognize);
            } catch (Exception e) {
                Logger.log(e, "Frame recognition failed");
                if (onFail != null) {
                    onFail(e.Message);
                }
            } finally {
                // Marks recognition finished even after a failure or a dropped frame, so the next
                // frame can be accepted.
                lock (syncRoot) {
                    counterRecognize.tick();
                    recognitionDone = true;
                }
            }
        }

        /// <summary>
        /// Awaits the display delegate on buffDisplay and logs any failure, then always counts a
        /// preview frame and marks display finished.
        /// </summary>
        private async Task displayFrameImpl(Func<byte[], Task> fnDisplay)
        {
            try {
                await fnDisplay(buffDisplay);
            } catch (Exception e) {
                Logger.log(e, "displayFrame delegate failed");
            } finally {
                lock (syncRoot) {
                    counterPreview.tick();
                    displayDone = true;
                }
            }
        }

        public ScannerStats getStats()
        {
            lock (syncRoot) {
                return new ScannerStats(counterWebcam.calcFramesPerSecond(),
                    counterRecognize.calcFramesPerSecond(),
                    counterPreview.calcFramesPerSecond());
            }
        }

        /// <summary>
        /// Formats each rate with two decimals, e.g. "Webcam capture: 29.97 FPS; Recognition: 4.00
        /// FPS; Preview: 30.00 FPS".
        /// </summary>
        public string getStatsString()
        {
            var stats = getStats();

            var sb = new StringBuilder(256);
            sb.AppendFormat("Webcam capture: {0:F2} FPS; ", stats.fpsWebcam);
            sb.AppendFormat("Recognition: {0:F2} FPS; ", stats.fpsRecognize);
            sb.AppendFormat("Preview: {0:F2} FPS", stats.fpsPreview);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Immutable snapshot of the three frame rates, taken under the scanner's lock.
    /// </summary>
    public class ScannerStats
    {
        public readonly double fpsWebcam;
        public readonly double fpsRecognize;
        public readonly double fpsPreview;

        internal ScannerStats(double wc, double rec, double preview)
        {
            this.fpsWebcam = wc;
            this.fpsRecognize = rec;
            this.fpsPreview = preview;
        }
    }
}
