/*
 * A XAML user control that opens a camera, streams its preview into captureElement, passes frames
 * to a recognition scanner, and reports results and failures to the host. Starting and stopping go
 * through a PickerStates helper, which is given startCaptureImpl, stopCaptureImpl and
 * onStartStopException. MediaCaptureInit holds the capture, media type and scanner that nearly
 * every method reads. When orientation or size changes, the code recomputes the image-to-screen
 * transform, scanner settings, clip, overlay size, element size and mirroring. Scans go to DidScan
 * and DidScanCommand, failures go to Failed and FailedCommand, and window visibility restarts or
 * stops capture only while m_bStarted is set.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.ApplicationModel;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Media.Capture;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Evsanix.BarcodePicker.UI;
using Evsanix.BarcodePicker.Utils;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker
{
	public sealed partial class BarcodePicker : UserControl
	{
		/// <summary>
		/// Executed with the PickerFailedEventArgs on the GUI thread, right after the Failed event
		/// handlers have run.
		/// </summary>
		public static DependencyProperty FailedCommandProperty
			= DependencyProperty.Register(
				"FailedCommand",
				typeof(ICommand),
				typeof(BarcodePicker),
				new PropertyMetadata(null)
				);

		/// <summary>
		/// Backing store for ScanOverlay; the reparenting and Model assignment only happen when the
		/// value goes through the CLR setter.
		/// </summary>
		public static DependencyProperty ScanOverlayProperty
			= DependencyProperty.Register(
				"ScanOverlay",
				typeof(ScanOverlay),
				typeof(BarcodePicker),
				new PropertyMetadata(null)
				);

		/// <summary>
		/// Executed with the ScanSession on the GUI thread for each scan, after the DidScan event
		/// has been raised.
		/// </summary>
		public static DependencyProperty DidScanCommandProperty
			= DependencyProperty.Register(
				"DidScanCommand",
				typeof(ICommand),
				typeof(BarcodePicker),
				new PropertyMetadata(null)
				);

		/// <summary>
		/// Set in onLoaded and null before that, so ApplySettingsAsync and setPreviewRotationAsync
		/// check it before use.
		/// </summary>
		private DisplayInformation displayInfo;
		private Beeper m_beeper;
		private ScanSettings m_settings;
		/// <summary>
		/// True from OpenCameraAndStartScanningAsync until StopScanningAndCloseCameraAsync;
		/// onWindowVisibilityChanged checks it so that showing the window does not reopen a camera
		/// the host has closed.
		/// </summary>
		private bool m_bStarted = false;
		private MediaCaptureInit m_mediaCaptureInit;
		private PickerStates m_stateHelper;
		private DeviceInformationCollection m_allDevices;
		private DeviceInformation m_videoDevice;
		/// <summary>
		/// Milliseconds the rectangular viewfinder stays hidden after a scan.
		/// </summary>
		private const int kHideViewFinderDuration = 1000;

		public event PickerFailedEventHandler Failed;
		public ICommand FailedCommand
		{
			get { return (ICommand)GetValue(FailedCommandProperty); }
			set { SetValue(FailedCommandProperty, value); }
		}

		/// <summary>
		/// Uses default ScanSettings; initialize builds the beeper, capture wrapper, overlay and
		/// state helper, except in design mode.
		/// </summary>
		public BarcodePicker()
		{
			InitializeComponent();
			m_settings = new ScanSettings();
			initialize();
		}

		public ScanOverlay ScanOverlay
		{
			get { return (ScanOverlay)GetValue(ScanOverlayProperty); }
			// Puts the overlay into scanOverlayParent and points its Model back at this picker.
			set
			{
				SetValue(ScanOverlayProperty, value);
				scanOverlayParent.Child = value;
				value.Model = this;
			}
		}

		/// <summary>
		/// Alternative constructor that initializes the barcode picker with a license key.
		/// </summary>
		/// <param name="licenseKey">The license key for the application.</param>
		/// <param name="settings">Settings to initialize the picker with.</param>
		public BarcodePicker(string licenseKey, ScanSettings settings, string externalId = null)
			: this()
		{
			// The key and id are set on EvsanixLicense rather than on this instance.
			EvsanixLicense.AppKey = licenseKey;
			EvsanixLicense.ExternalId = externalId;
			m_settings = settings;
			// initialize already ran inside this(), so this second call creates a new beeper,
			// capture wrapper, overlay and state helper that replace the first ones.
			initialize();
		}

		public bool BeepEnabled
		{
			get { return m_beeper.isEnabled; }
			set { m_beeper.isEnabled = value; }
		}

		/// <summary>
		/// Apply new ScanSettings to the BarcodePicker. The changes are applied
		/// to the next video frame(s) that are scanned, with no interruption of
		/// the video stream.
		/// </summary>
		/// <param name="settings">The new settings to use for the BarcodePicker.
		/// </param>
		public IAsyncAction ApplySettingsAsync(ScanSettings settings)
		{
			// The settings are stored even before capture exists, so the next startCaptureImpl or
			// applyOrientation picks them up.
			m_settings = settings;

			ScanOverlay.SetScanningHotSpot(settings.ScanningHotSpot);

			// Before capture starts there is no scanner, so only the hotspot and stored settings
			// change and an already completed action is returned.
			if(m_mediaCaptureInit.Scanner == null)
			{
				return @global.completedAction();
			}

			// Falls back to 0 degrees when the control has not been loaded yet.
			int currentDisplayRotationDegrees
				= (displayInfo != null)
				? displayInfo.CurrentOrientation.toDegrees() : 0;

			// True for a front camera, or for a camera whose focus control is unsupported.
			bool reverseBlurry = deviceRequiresReverseBlurryScanning();

			BarcodeScannerSettings adjustedSettings = CodeLocationAdjustment.AdjustToOrientation(
				settings,
				currentDisplayRotationDegrees,
				reverseBlurry
			);

			// The engine receives a clone, which the background task disposes after applying it.
			BarcodeScannerSettings engineSettings = adjustedSettings.Clone();

			// Runs on the thread pool so the engine call does not block the caller;
			// CodeRejectionEnabled is read from m_settings when the task runs.
			return Task.Run(() =>
			{
				m_mediaCaptureInit.Scanner.scanner.applySettings(engineSettings);

				m_mediaCaptureInit.Scanner.CodeRejectionEnabled
					= m_settings.CodeRejectionEnabled;

				engineSettings.Dispose();
			}).AsAsyncAction();
		}

		public IAsyncAction PauseScanningAsync()
		{
			// Pausing only sets a flag on the scanner, so the camera keeps streaming; before start
			// this does nothing.
			if(m_mediaCaptureInit.Scanner != null)
			{
				m_mediaCaptureInit.Scanner.isRecognitionPaused = true;
			}

			return @global.completedAction();
		}

		public IAsyncAction ResumeScanningAsync()
		{
			if(m_mediaCaptureInit.Scanner != null)
			{
				m_mediaCaptureInit.Scanner.isRecognitionPaused = false;
			}

			return @global.completedAction();
		}

		public Task StopScanningAndCloseCameraAsync()
		{
			ScanOverlay.disableCameraSwitch();
			// Cleared before shutdown so that a visibility change during or after shutdown cannot
			// trigger startup.
			m_bStarted = false;
			return m_stateHelper.shutdownAsync();
		}

		public async Task OpenCameraAndStartScanningAsync(DeviceInformation device = null)
		{
			ScanOverlay.disableCameraSwitch();
			// The camera list is fetched again on every call; initCameraSwitch in startCaptureImpl
			// uses it.
			m_allDevices = await CameraSelection.GetAllCameras();

			if(device == null)
			{
				device = CameraSelection.SelectBackFacingCameraOrDefault(m_allDevices);
			}

			// Must be set before startupAsync, because startCaptureImpl opens m_videoDevice.
			m_videoDevice = device;
			m_bStarted = true;

			await m_stateHelper.startupAsync();
		}

		public event DidScanDelegate DidScan;

		public ICommand DidScanCommand
		{
			get { return (ICommand)GetValue(DidScanCommandProperty); }
			set { SetValue(DidScanCommandProperty, value); }
		}

		/// <summary>
		/// Static constructor required due to settings a property in it.
		/// </summary>
		static BarcodePicker()
		{
			// Runs once per process before the first use of the type.
			LoggerImpl.ensureInitialized();
		}

		internal bool TorchEnabled
		{
			get
			{
				// Reads false, and ignores writes, while there is no capture wrapper, as in design
				// mode.
				return m_mediaCaptureInit != null &&
					m_mediaCaptureInit.torchEnabled;
			}
			set
			{
				if(m_mediaCaptureInit == null) return;
				m_mediaCaptureInit.torchEnabled = value;
			}
		}

		/// //////////////// Privates.

		private async void onLoaded(object sender, RoutedEventArgs e)
		{
			// Display information is obtained here, and handlers are attached here, because it is
			// only read once the control is loaded; onUnloaded detaches the same three handlers.
			displayInfo = DisplayInformation.GetForCurrentView();
			displayInfo.OrientationChanged += onDisplayOrientationChanged;
			SizeChanged += onPickerSizeChanged;
			Window.Current.VisibilityChanged += onWindowVisibilityChanged;
			await setPreviewRotationAsync();
		}

		private void onUnloaded(object sender, RoutedEventArgs e)
		{
			// Only detaches handlers; capture is not stopped on unload.
			displayInfo.OrientationChanged -= onDisplayOrientationChanged;
			SizeChanged -= onPickerSizeChanged;
			Window.Current.VisibilityChanged -= onWindowVisibilityChanged;
		}

		private async void onPickerSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// A resize recomputes the whole layout using the current orientation.
			await applyOrientation(displayInfo.CurrentOrientation);
		}

		private async void onDisplayOrientationChanged(DisplayInformation sender, object args)
		{
			await applyOrientation(sender.CurrentOrientation);
		}

		private Task setPreviewRotationAsync()
		{
			// Before load, returns a completed task and does nothing.
			if(displayInfo == null) return Task.FromResult(true);
			return applyOrientation(displayInfo.CurrentOrientation);
		}

		private async Task applyOrientation(DisplayOrientations orientation)
		{
			Logger.info("Applying orientation: " + orientation);
			Logger.info("capture element size:" + captureElement.ActualWidth
				+ ", " + captureElement.ActualHeight);
			Logger.info("picker size:" + ActualWidth + ", " + ActualHeight);
			// The degree value drives video rotation, the code-location adjustment, the transform
			// and the mirroring axis.
			int angle = orientation.toDegrees();

			// We need to update the viewfinder orientation before we
			// get the new size therefore this needs to be run in the GUI
			// thread (which comes before this continue block).
			// setVideoRotation must be done after the viewfinder has
			// been reconfigured for the new orientation.  this will
			// eventually be done by the Scanner class, but needs to be
			// made Async and run on the GUI thread.
			// NOTE: We use handler here instead of continuation because
			// continuation won't wait until we set new orientation.
			await @global.runOnGuiThread(new DispatchedHandler(() =>
			{
				ScanOverlay.ViewFinder.UseLandscapeSize =
					orientation.isLandscape();
			}));

			// Set the new capture rotation if there is capture
			if(m_mediaCaptureInit.Capture != null)
			{
				// Rotates the capture stream so frames match the display angle.
				await m_mediaCaptureInit.SetVideoRotationAsync(angle);
			}
			// Set the new capture element and chain-up code locations
			// If there is capture and a media type is set
			if(m_mediaCaptureInit.MediaType != null)
			{
				// Video frame size as reported by the current media type.
				Size sourceSize = new Size(m_mediaCaptureInit.MediaType.width,
					m_mediaCaptureInit.MediaType.height);
				Size elementSize = new Size(ActualWidth, ActualHeight);
				if(orientation.isPortrait())
					elementSize.FlipWidthAndHeight();
				// Size the video takes once scaled to cover the element in landscape terms.
				// Example: source 1280x720 (ratio 1.78) and element 800x600 (ratio 1.33); the
				// source ratio is not smaller, so the result is (600*1.78, 600), about 1067x600.
				Size landscapeElementSize = calculateLandscapeOnScreenPreviewSize(
					elementSize, orientation);
				// A front camera, or a device with no enclosure location reported as front,
				// decides both the transform reversal and the preview mirroring.
				bool reverseCamera =
					isFrontCamera(m_videoDevice.EnclosureLocation);

				// This transform is applied to codeItems so that code locations found in image
				// coordinates are drawn over the matching spot in the preview.
				Transform imageToScreenTransform =
					ImageToScreenTransform.CalculateImageToScreenTransform(
						elementSize,
						sourceSize,
						landscapeElementSize, (uint)angle,
						reverseCamera);

				BarcodeScannerSettings adjustedSettings =
					CodeLocationAdjustment.AdjustToOrientation(
						m_settings, angle,
						deviceRequiresReverseBlurryScanning());

				// Unknown is used until capture is initialized; otherwise Auto or Fixed depending
				// on focus support.
				adjustedSettings.CameraFocusMode = getCameraFocusMode();

				if(adjustedSettings != null &&
					this.m_mediaCaptureInit.Scanner != null &&
					this.m_mediaCaptureInit.Scanner.scanner != null)
				{
					this.m_mediaCaptureInit.Scanner.scanner.applySettings(
						adjustedSettings
					);
				}

				// Recognized code items are laid out using the image-to-screen transform.
				codeItems.RenderTransform = imageToScreenTransform;

				// The clip keeps the oversized capture element, centred with negative margins,
				// from drawing outside the picker.
				adjustClippingPath();
				adjustScanOverlaySize(elementSize);
				Size captureElementSize = adjustCaptureElementSize(elementSize,
					sourceSize, orientation.isPortrait());

				// Mirroring needs the final element size, because the scale is centred on it.
				adjustPreviewMirroring(angle, reverseCamera,
					captureElementSize);
			}
			Logger.info("Done applying orientation");
		}

		private async void updateViewfinderVisibility(ScanSession session)
		{
			await @global.runOnGuiThread(() => {
				// Only the rectangular viewfinder is hidden; other viewfinder types stay visible.
				if(ScanOverlay.rectangularViewFinder == ScanOverlay.ViewFinder)
				{
					ScanOverlay.ViewFinder.hideForMsec(kHideViewFinderDuration);
				}
			});
		}

		private void initialize()
		{
			// In the designer nothing is created, so runtime members that depend on these objects
			// must not run there.
			if(DesignMode.DesignModeEnabled) { return; }
			m_beeper = new Beeper();
			m_mediaCaptureInit = new MediaCaptureInit(m_beeper);
			this.ScanOverlay = new ScanOverlay();
			// Bindings in the XAML resolve against this picker.
			layoutRoot.DataContext = this;

			this.m_stateHelper = new PickerStates(
				startCaptureImpl, stopCaptureImpl, onStartStopException
			);
		}

		internal async Task startCaptureImpl()
		{
			Logger.info("starting capture..");
			// Order matters: the capture is prepared, events and display items are hooked, the
			// preview source is set, then streaming starts, then rotation is applied, and finally
			// the visual state becomes capturing.
			goToState(eVisualState.pending);
			try
			{
				await m_mediaCaptureInit.PrepareForStreamingAsync(
					m_videoDevice,
					onCaptureFailed,
					m_settings,
					ScanOverlay
				);

				// Pause changes from the scanner switch the laser line on or off.
				m_mediaCaptureInit.Scanner.RecognitionPaused
					+= onRecognitionPaused;

				ScanOverlay.setTorchButtonVisible(TorchSupported);

				// The camera switch is enabled here; start and stop disable it first.
				ScanOverlay.initCameraSwitch(m_allDevices, m_videoDevice);
				
				// Setup display items
				m_mediaCaptureInit.Scanner.DidScan += internalDidScan;
				await @global.runOnGuiThread(() =>
				{
					codeItems.ItemsSource = m_mediaCaptureInit.Scanner.items;
				});

				// set the preview after the code item are initialized otherwise
				// there is a width / height = 0 issue that arise.
				await @global.runOnGuiThread(() =>
				{
					captureElement.Source = m_mediaCaptureInit.Capture;
				});

				// Detached again at the start of stopCaptureImpl.
				m_mediaCaptureInit.Scanner.scanner.onFail += onScannerFail;
				Logger.trace("starting preview");
				await m_mediaCaptureInit.StartStreamingAsync();
				// Rotation is applied after streaming starts, because applyOrientation needs
				// Capture and MediaType.
				await @global.runOnGuiThread(() => setPreviewRotationAsync());
				goToState(eVisualState.capturing);
			}
			catch(Exception ex)
			{
				Logger.warning("got exception during initialization");
				// The visual state is reset before rethrowing; the true flag marks the error as
				// coming from start rather than stop.
				goToState(eVisualState.stopped);

				// Check if COM class is registered
				if (ex.HResult == unchecked((int)0x80040154)) {
					throw new ClassNotRegisteredException();
				}

				throw new StartStopCaptureException(true, ex);
			}
			Logger.info("Started OK.");
		}

		private async void onRecognitionPaused(bool paused)
		{
			await @global.runOnGuiThread(() =>
			{
				// The laser line is inactive while recognition is paused.
				ScanOverlay.laserLine.Active = !paused;
			});
		}

		private async void onScannerFail(string message)
		{
			await @global.runOnGuiThread(() =>
			{
				// The error panel stays visible until stopCaptureImpl collapses it.
				panelError.Visibility = Visibility.Visible;
				ScanOverlay.ViewFinder.Visibility = Visibility.Collapsed;
				errorText.Text = message;
			});
		}

		private bool isFrontCamera(EnclosureLocation enclosureLocation)
		{
			// A null enclosure location counts as not front-facing.
			return enclosureLocation != null &&
			       enclosureLocation.Panel == Windows.Devices.Enumeration.Panel.Front;
		}

		private async void internalDidScan(ScanSession session)
		{
			// The event is raised on whatever thread the scanner calls from; only the command is
			// moved to the GUI thread.
			if(DidScan != null)
				DidScan(session);
			await @global.runOnGuiThread(() =>
			{
				ICommand command = DidScanCommand;
				if(command != null)
					command.Execute(session);
			});
		}

		internal async Task stopCaptureImpl()
		{
			Logger.info("Stopping capture..");
			// Hides the torch button, detaches onFail, stops streaming, clears the preview and
			// item sources on the GUI thread, then closes the capture.
			goToState(eVisualState.pending);
			ScanOverlay.setTorchButtonVisible(false);
			try
			{
				m_mediaCaptureInit.Scanner.scanner.onFail
					-= onScannerFail;
				await m_mediaCaptureInit.StopStreamingAsync(true);
				Logger.trace("setting capture element source to null");
				await @global.runOnGuiThread(() =>
				{
					captureElement.Source = null;
					codeItems.ItemsSource = null;
					panelError.Visibility = Visibility.Collapsed;
				});
				await m_mediaCaptureInit.CloseAsync();
			}
			catch(Exception ex)
			{
				Logger.logWarning(ex,
					"Exception in BarcodePicker.stopCaptureImpl()"
				);
				throw new StartStopCaptureException(false, ex);
			}
			finally
			{
				// Runs on both success and failure, so the control always ends up in the stopped
				// visual state.
				goToState(eVisualState.stopped);
			}
			Logger.info("Stopped OK.");
		}

		private void onStartStopException(Exception ex)
		{
			Logger.warning(string.Format("onStartStopException: {0}", ex.Message));
			// Start and stop errors reported by PickerStates reach the host through Failed and
			// FailedCommand.
			onPickerFailed(new PickerFailedEventArgs(ex));
		}

		private void onCaptureFailed(
			MediaCapture sender,
			MediaCaptureFailedEventArgs errorEventArgs)
		{
			// Failures with this code return here, without logging and without notifying the host.
			if(errorEventArgs.Code == 0x80000013) { return; }

			Logger.warning(string.Format("onCaptureFailed: {0} {1}",
				errorEventArgs.Code, errorEventArgs.Message
			));
			onPickerFailed(new PickerFailedEventArgs(errorEventArgs));
		}

		private void onPickerFailed(PickerFailedEventArgs args)
		{
			Logger.warning("Failed: {0}", args.Message);
			// Handlers and the command run together in one GUI-thread callback, with the handler
			// list copied first.
			@global.startOnGuiThread(new DispatchedHandler(() =>
			{
				var h = Failed;
				if(h != null)
				{
					h(this, args);
				}
				ICommand ic = FailedCommand;
				if(ic != null)
				{
					ic.Execute(args);
				}
			}));
		}

		private void goToState(eVisualState vs)
		{
			@global.startOnGuiThread(new DispatchedHandler(() =>
			{
				// The enum value's name must match a visual state name defined in the control's
				// XAML; a mismatch is only logged.
				if(!VisualStateManager.GoToState(this, vs.ToString(), true))
				{
					Logger.warning("VisualStateManager.GoToState failed.");
				}
			}));
		}

		/// <summary>
		/// Sizes captureElement to cover the picker while keeping the video aspect ratio, then
		/// centres it with margins that may be negative. Example: picker 600x800, portrait video
		/// 1280x720 flipped to 720x1280 (ratio 0.5625); the picker ratio 0.75 is larger, so the
		/// frame is 600x1067, plus one pixel gives 601x1068, and the margins are -0.5 horizontally
		/// and -134 vertically.
		/// </summary>
		private Size adjustCaptureElementSize(
			Size pickerSize,
			Size videoSize,
			bool isPortrait)
		{
			if(isPortrait) { videoSize = videoSize.FlipWidthAndHeight(); }

			double elementAR = pickerSize.Width / pickerSize.Height;
			double sourceAR = videoSize.Width / videoSize.Height;

			Size sizeOfResizedFrame;

			if(elementAR > sourceAR)
			{
				sizeOfResizedFrame = new Size(
					Math.Round(pickerSize.Width),
					Math.Round(pickerSize.Width / sourceAR)
				);
			}
			else
			{
				sizeOfResizedFrame = new Size(
					Math.Round(pickerSize.Height * sourceAR),
					Math.Round(pickerSize.Height)
				);
			}

			Size actualSize = new Size(
				Math.Round(sizeOfResizedFrame.Width) + 1,
				Math.Round(sizeOfResizedFrame.Height) + 1
			);
			captureElement.Width = actualSize.Width;
			captureElement.Height = actualSize.Height;

			double verticalMargin
				= (pickerSize.Height - captureElement.Height) * 0.5;
			double horizontalMargin
				= (pickerSize.Width - captureElement.Width) * 0.5;

			captureElement.Margin = new Thickness(
				horizontalMargin, verticalMargin, horizontalMargin, verticalMargin
			);

			return actualSize;
		}

		private CameraFocusMode getCameraFocusMode()
		{
			MediaCapture capture = this.m_mediaCaptureInit.Capture;
			// Unknown is returned before capture is initialized, because the focus controller cannot
			// be queried yet.
			if(capture == null || !this.m_mediaCaptureInit.Initialized)
			{
				return CameraFocusMode.Unknown;
			}

			// Reports Auto when the controller supports focus, and Fixed otherwise.
			return capture.VideoDeviceController.FocusControl.Supported
				? CameraFocusMode.Auto
				: CameraFocusMode.Fixed;
		}

		private bool deviceRequiresReverseBlurryScanning()
		{
			// Without a device the answer is false; a front camera is always true; otherwise true
			// only for an initialized capture whose focus control is unsupported.
			if(m_videoDevice == null) { return false; }
			if(isFrontCamera(m_videoDevice.EnclosureLocation)) { return true; }

			return this.m_mediaCaptureInit.Capture != null
			    && this.m_mediaCaptureInit.Initialized
				&& !this.m_mediaCaptureInit.Capture.VideoDeviceController.FocusControl.Supported;
		}

		private void adjustPreviewMirroring(
			int angle,
			bool mirrorPreview,
			Size elementSize)
		{
			double mirrorConstant = mirrorPreview ? -1.0 : 1.0;
			double horizontalMirroring = 1.0;
			double verticalMirroring = 1.0;
			// At 90 or 270 degrees the preview is rotated, so the flip is applied to Y; at 0 or
			// 180 it is applied to X. Example: a front camera at 90 gives ScaleY -1 and ScaleX 1.
			if(angle == 90 || angle == 270)
				verticalMirroring = mirrorConstant;
			else
				horizontalMirroring = mirrorConstant;

			captureElement.RenderTransform = new ScaleTransform()
			{
				ScaleX = horizontalMirroring,
				ScaleY = verticalMirroring,
				CenterX = elementSize.Width * 0.50,
				CenterY = elementSize.Height * 0.50,
			};
		}

		private void adjustClippingPath()
		{
			this.Clip = new RectangleGeometry
			{
				Rect = new Rect(0, 0,	this.ActualWidth, this.ActualHeight)
			};
		}

		private void adjustScanOverlaySize(Size size)
		{
			// The overlay's longer side is fixed at 640 and the shorter side follows the element
			// ratio. Example: 800x600 gives ratio 0.75, so 640x480; 600x800 gives ratio 1.33, so
			// 480x640.
			double aspectRatio = size.Height/size.Width;

			if (aspectRatio < 1)
			{
				this.ScanOverlay.Width = 640;
				this.ScanOverlay.Height = Math.Round(this.ScanOverlay.Width * aspectRatio);
			}
			else
			{
				this.ScanOverlay.Height = 640;
				this.ScanOverlay.Width = Math.Round(this.ScanOverlay.Height / aspectRatio);
			}
		}

		private Size calculateLandscapeOnScreenPreviewSize(Size size,
			DisplayOrientations orientation)
		{
			double sourceAR = (double)m_mediaCaptureInit.MediaType.width/
				(double)m_mediaCaptureInit.MediaType.height;
			// Portrait sizes are swapped so the comparison is always made in landscape terms.
			Size elementSize = orientation.isPortrait() ?
				size.FlipWidthAndHeight() : size;
			double elementAR = elementSize.Width / elementSize.Height;
			return (sourceAR < elementAR)
				? new Size(elementSize.Width, elementSize.Width / sourceAR)
				: new Size(elementSize.Height * sourceAR, elementSize.Height);
		}

		private void onWindowVisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{
			Logger.info("mainWindow_VisibilityChanged: {0}",
				e.Visible);
			// Only a picker that the host has started reacts: hiding the window shuts capture down
			// and showing it starts capture again.
			if(m_bStarted)
			{
				if(e.Visible)
				{
					m_stateHelper.startup();
				}
				else
				{
					m_stateHelper.shutdown();
				}
			}
		}

		internal bool TorchSupported
		{
			get
			{
				return m_mediaCaptureInit != null
					&& m_mediaCaptureInit.torchSupported;
			}
		}

		/// <summary>
		/// The member names are passed to VisualStateManager as state names.
		/// </summary>
		private enum eVisualState : byte {
			stopped,
			pending,
			capturing,
		}
	}
}
