/*
 * Drives one camera capture session from setup to teardown. PrepareForStreamingAsync opens the
 * device, picks and applies a preview format, builds a ScanHelper for that format and attaches it
 * as the frame-access effect; it also records torch support. StartStreamingAsync then starts the
 * preview and sets focus and zoom. StopStreamingAsync halts focus and preview and detaches the
 * effect, and CloseAsync disposes the scanner and the capture. Prepare must come before Start, and
 * Close resets Initialized.
 */
using System;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Media.Capture;
using Windows.Media.Devices;
using Windows.Media.MediaProperties;
using Evsanix.BarcodePicker.Camera;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker.Utils
{
	public class MediaCaptureInit
	{
		/// <summary>
		/// Activation ID under which PrepareForStreamingAsync attaches the ScanHelper as a
		/// frame-access effect.
		/// </summary>
		private const string effectActivationID = "VideoInputRT.FrameAccess";
		private MediaCaptureEx m_capture;
		private ScanHelper m_scanner;
		private MediaType m_mediaType;
		private iFocusControl m_focusControl;
		private bool m_initialized = false;
		private Beeper m_beeper;

		public MediaCapture Capture
		{
			get { return m_capture == null ? null : m_capture.Capture; }
		}

		public MediaType MediaType
		{
			get { return m_mediaType; }
		}

		public ScanHelper Scanner
		{
			get { return m_scanner; }
		}

		public MediaCaptureInit(Beeper beeper)
		{
			m_beeper = beeper;
		}

		public bool Initialized { get { return m_initialized; } }

		/// <summary>
		/// failedHandler is subscribed before anything else runs. The method throws on a null
		/// device or when no format fits. Initialized becomes true right after device
		/// initialization, so a later format failure leaves it true while Scanner is still null.
		/// </summary>
		public async Task PrepareForStreamingAsync( DeviceInformation videoDevice, 
						                            MediaCaptureFailedEventHandler failedHandler,
						                            ScanSettings settings,
						                            ScanOverlay overlay = null)
		{
			m_capture = new MediaCaptureEx();
			m_capture.Failed += failedHandler;

			if(videoDevice == null)
			{
				throw new Exception("No video device was set");
			}

			await m_capture.InitializeAsync(videoDevice.Id);
			m_initialized = true;

			var vdc = m_capture.VideoDeviceController;
			var anyMt = vdc.GetAvailableMediaStreamProperties(MediaStreamType.VideoPreview);
			Logger.trace("selecting best format");
			m_mediaType = BestMediaType.selectBestFormat(
				anyMt, 
				settings.ResolutionPreference == VideoResolution.High);
			if(m_mediaType == null)
			{
				Logger.warning("selectBestFormat returned nothing");
				throw new Exception("No suitable media format found");
			}
			await vdc.SetMediaStreamPropertiesAsync(MediaStreamType.VideoPreview, m_mediaType.mediaEncodingProperties);

			// A null app key or external id is passed on as an empty string.
			m_scanner = new ScanHelper(EvsanixLicense.AppKey ?? "",
				m_mediaType, 
				m_beeper,
				settings, 
				overlay,
				EvsanixLicense.ExternalId ?? "");

			Logger.trace("setting up raw frame access");
			await m_capture.AddMftAsync(effectActivationID, m_scanner);

            // Cached here for torchControl. It stays false until this line runs.
            torchSupported = vdc.TorchControl.Supported;
		}

		public void SetupFocusControl()
		{
			m_focusControl = iFocusControl.CreateFocusControlForVideoController(m_capture.VideoDeviceController);
			m_focusControl.Start();
		}

		/// <summary>
		/// Needs PrepareForStreamingAsync first, because m_capture is created there.
		/// </summary>
		public async Task StartStreamingAsync()
		{
			await m_capture.StartPreviewAsync();
			SetupFocusControl();
			SetupZoom();
		}

		private void SetupZoom()
		{
			var zoomControl = m_capture.VideoDeviceController.Zoom;
			if(!zoomControl.Capabilities.Supported) {
				return;
			}
			// Sets the zoom to its lowest supported value. The result of TrySetValue is not
			// checked.
			zoomControl.TrySetValue(zoomControl.Capabilities.Min);
		}

		public Task SetVideoRotationAsync(int anglePreviewRotation)
		{
			return m_capture.SetVideoRotationAsync(anglePreviewRotation);
		}

		/// <summary>
		/// The scanner is disposed before the capture. An ObjectDisposedException from the capture
		/// is swallowed, and both fields are nulled, so repeated calls are harmless.
		/// </summary>
		public async Task CloseAsync()
		{
			if(m_scanner != null) {
				m_scanner.Dispose();
				m_scanner = null;
			}

			if(m_capture != null)
			{
				try
				{
					m_capture.Dispose();
				}
				catch(ObjectDisposedException)
				{
				}
				m_capture = null;
			}

			m_initialized = false;
		}

		/// <summary>
		/// With stopPreview false, the preview is treated as already stopped and the effect is
		/// still removed. An ObjectDisposedException counts as a failed stop, and then the effect
		/// is left in place.
		/// </summary>
		public async Task StopStreamingAsync(bool stopPreview = true)
		{
			if(m_focusControl != null) {
				m_focusControl.Stop();
				m_focusControl = null;
			}

			if(m_capture != null) {
				Logger.trace("stopping preview");
				bool success = false;
				if(stopPreview) {
					try {
						success = await m_capture.StopPreviewAsync();
					}
					catch(ObjectDisposedException) {
						success = false;
					}
				} else {
					success = true;
				}
				if(success) {
					Logger.trace("Removing raw frame access");
					await m_capture.RemoveMftAsync();
				} else {
					Logger.trace("StopPreviewAsync failed, we assume it's already closed");
				}
			}
		}
    
		public bool torchSupported { get; private set; }
    
		/// <summary>
		/// Throws NotSupportedException whenever torchSupported is false, including before
		/// PrepareForStreamingAsync has run.
		/// </summary>
		private TorchControl torchControl()
		{
			if(!torchSupported) {
				throw new NotSupportedException("This camera doesn't support torch light");
			}
			return m_capture.VideoDeviceController.TorchControl;
		}
        
		/// <summary>
		/// Both reading and writing go through torchControl, so either one throws on a camera
		/// without a torch.
		/// </summary>
		public bool torchEnabled
		{
			get {
				return torchControl().Enabled;
			}
			set {
				torchControl().Enabled = value;
			}
		}
	}
}
