/*
 * Links the frame-access effect to the barcode recognizer. Through iFrameAccessClient, the
 * streaming pipeline checks the negotiated format, signals start and end, and passes raw sample
 * pointers to Scanner. iRecognizerClient supplies the key, the external id and the temp folder.
 * Recognized codes come back through scanner_onNewlyRecognized, which hands a ScanSession to
 * DidScan subscribers. It also gives feedback: a list update on the GUI thread and a beep. The
 * feedback comes before the callback, or, with code rejection on, afterwards and only for codes
 * that were not rejected. Pausing drops samples and reports not ready.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Windows.Storage;
using Windows.UI.Core;
using Evsanix.BarcodePicker.Interop;
using Evsanix.BarcodePicker.ViewModels;
using Evsanix.Recognition;
using Evsanix.Recognition.MediaFoundation;
using Evsanix.Recognition.Utils;
using VideoInputRT.Interop;

namespace Evsanix.BarcodePicker.Utils
{
	public class ScanHelper : IDisposable, iRecognizerClient, iFrameAccessClient
	{
		public Scanner scanner { get; private set; }
		public Object items { get; private set; }
		private readonly String m_apiKey;
		private readonly String m_externalId;
		private readonly MediaType m_mediaType;
		private readonly ScanOverlay m_overlay;
		private readonly ObservableCollection<iCodeItem> m_items;
		private static readonly iDeviceInfo s_deviceInfo = new DeviceInfo();
		private readonly Beeper m_beeper;

        private ScanSession m_session;
        private bool m_codeRejectionEnabled = false;
        public bool CodeRejectionEnabled {
            get {
                return m_codeRejectionEnabled;
            }
            set {
                m_codeRejectionEnabled = value;
            }
        }

		static ScanHelper()
		{
			LoggerImpl.ensureInitialized();
		}

		public ScanHelper(
			String apiKey,
			MediaType mediaType,
			Beeper beeper,
			ScanSettings settings = null,
			ScanOverlay overlay = null,
			String externalId = null)
		{
			// In design mode the constructor stops here, leaving scanner, items and m_items null.
			if(Windows.ApplicationModel.DesignMode.DesignModeEnabled)
			{
				return;
			}

			m_apiKey = apiKey;
			m_externalId = externalId;
			m_mediaType = mediaType;
			m_beeper = beeper;
			m_overlay = overlay;
			// A null settings leaves rejection off and the scanner on its default settings.
			m_codeRejectionEnabled = settings != null && settings.CodeRejectionEnabled;

            // The restricted area and hot spot are set before Scanner is built, so the scanner
            // receives them with its settings. With null settings this is skipped and the Scanner
            // gets null.
            settings?.BarcodeScannerSettings.SetRestrictedScanArea( settings.ActiveScanningAreaLandscape.ToRectangleF(), settings.ScanningHotSpot.ToPointF(), true);
			// The stride is 0 when the format did not report one.
			scanner = new Scanner(this, (int)mediaType.stride, mediaType.createImageDescription(),
				settings?.BarcodeScannerSettings);
			scanner.onNewlyRecognized += scanner_onNewlyRecognized;

			m_items = new ObservableCollection<iCodeItem>();
			items = m_items;
		}

		/// <summary>
		/// Nulling scanner makes repeat calls no-ops. Of the frame callbacks, only endStreaming
		/// checks for a null scanner.
		/// </summary>
		public void Dispose()
		{
			if(scanner != null)
			{
				scanner.Dispose();
				scanner = null;
			}
		}

		String iRecognizerClient.apiKey
		{
			get { return m_apiKey; }
		}

		String iRecognizerClient.externalId
		{
			get { return m_externalId; }
		}

		String iRecognizerClient.tempFolderPath
		{
			get { return ApplicationData.Current.TemporaryFolder.Path; }
		}

		Guid[] iFrameAccessClient.getSupportedVideoSubtypes()
		{
			return ImageDescription.getSupportedMfSubtypes();
		}

		/// <summary>
		/// Only the subtype, width, height and interlace mode must match; frame rate and stride are
		/// not compared. A mismatch is logged with both formats and rejects the type.
		/// </summary>
		bool iFrameAccessClient.checkMediaType(VideoInputRT.Interop.MediaType MT)
		{
			if(m_mediaType.videoSubtype == MT.videoSubtype &&
				m_mediaType.width == MT.width &&
				m_mediaType.height == MT.height &&
				(uint)m_mediaType.interlaceMode == MT.interlaceMode)
			{
				return true;
			}
			Logger.warning("Invalid media type {0}, expected {1}",
				InteropUtils.toString(MT),
				m_mediaType.ToString());
			return false;
		}

		void iFrameAccessClient.beginStreaming()
		{
			scanner.beginScanning();
		}

		void iFrameAccessClient.endStreaming()
		{
			if (scanner != null)
			{
				scanner.endScanning();
			}
		}

        public delegate void RecognitionPausedDelegate(bool paused);

        public event RecognitionPausedDelegate RecognitionPaused;
        private volatile bool m_bRecognitionPaused;
		/// <summary>
		/// The event fires only when the value actually changes. The field is volatile, so frame
		/// callbacks see the new value without locking.
		/// </summary>
		public bool isRecognitionPaused
		{
		    get
		    {
		        return m_bRecognitionPaused;
		    }
		    set
		    {
		        if(m_bRecognitionPaused == value) {
		            return;
		        }
                m_bRecognitionPaused = value;

                if(RecognitionPaused != null) {
                    RecognitionPaused(value);
                }
		    }
		}

		void iFrameAccessClient.haveSample(Int64 ulSample, Int32 cb, Int32 bytesPerRow)
		{
            if(m_bRecognitionPaused)
            {
                return;
            }
            // ulSample carries a raw sample address. It is wrapped into an IntPtr and passed on
            // with its row pitch.
            var pointerToSample = new IntPtr(ulSample);
            scanner.haveFrame(pointerToSample, bytesPerRow);
        }

		bool iFrameAccessClient.isReadyForSample()
		{
            return !m_bRecognitionPaused && scanner.isReadyForSample();
		}

		void iFrameAccessClient.logInfo(string message)
		{
		}

        public event DidScanDelegate DidScan;

        /// <summary>
        /// An empty array gives no feedback at all. The code list is updated only when there is no
        /// overlay or its GuiStyle is not None. The beep sounds whenever a beeper was supplied.
        /// </summary>
        private void handleScanFeedback(Barcode[] codes) {
            if(codes.Length == 0) {
                return;
            }
            if(m_overlay == null || m_overlay.GuiStyle != GuiStyle.None) {
                @global.startOnGuiThread(()=> {
                    CodesUpdater.update(m_items, codes);
                });
            }
            if(m_beeper != null) {
                m_beeper.beep();
            }
        }
        
        /// <summary>
        /// DidScan is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot null it. Example with rejection on: three codes arrive and the handler
        /// rejects one. The session then yields two codes, the list gets two, and one beep sounds.
        /// If all three are rejected, the empty array produces no feedback.
        /// </summary>
        private void scanner_onNewlyRecognized(Recognizer sender, Barcode[] codes)
		{
            if(codes == null || codes.Length == 0) {
                return;                
            }
            DidScanDelegate didScan = DidScan;
            ScanSession session = scanSessionForBarcodeScannerSession(sender.session);
            if(!m_codeRejectionEnabled) {
                handleScanFeedback(codes);
            } else {
                session.RememberRecognizedCodes();
            }
            if(didScan != null) {
                didScan(session);
            }
            if(m_codeRejectionEnabled) {
                var nonRejected = session.GetNonRejectedCodesAndClearRejectionStatus().ToArray();
                handleScanFeedback(nonRejected);
            } 
        }

        /// <summary>
        /// The cached ScanSession is reused while it still belongs to this internal session and
        /// this helper. Otherwise it is replaced, which drops any state held by the old one.
        /// </summary>
        private ScanSession scanSessionForBarcodeScannerSession(BarcodeScannerSession internalSession)
        {
            if(m_session == null || !m_session.isSessionFor(internalSession, this)) {
                m_session = new ScanSession(internalSession, this);
            }
            return m_session;
        }
    }

    internal static class LoggerImpl
	{
		public static void ensureInitialized()
		{
			// nothing to do here
		}
	}
}
