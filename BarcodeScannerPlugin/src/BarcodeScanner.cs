/*
 * Wraps a camera capture and a barcode recognizer in a WinRT-activatable component that a host
 * drives through init, start, pause, resume, stop and close. InitAsync builds the capture on a
 * camera chosen from the settings' facing preference, then hooks recognition failures and display
 * rotation. StartAsync subscribes to scan results and applies the current rotation to both the
 * video stream and the recognizer's code-location settings. Scan results, failures and recognition
 * errors are dispatched to the main view's dispatcher before the host's delegates run. InitAsync
 * must complete before StartAsync, ApplySettingsAsync, PauseScanning, ResumeScanning, CloseAsync
 * or MediaCaptureSource, which use the capture without a null check.
 */
namespace BarcodeScannerPlugin
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Threading.Tasks;
    using Windows.ApplicationModel.Core;
    using Windows.Devices.Enumeration;
    using Windows.Foundation;
    using Windows.Foundation.Metadata;
    using Windows.Graphics.Display;
    using Windows.Media.Capture;
    using Windows.Media.MediaProperties;
    using Windows.UI.Core;

    using Evsanix.BarcodePicker;
    using Evsanix.BarcodePicker.Utils;
    using Evsanix.Recognition;
    using Evsanix.Recognition.Utils;

    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(16777216u)]
    [Activatable(typeof(ICaptureFactory), 16777216u)]
    [Static(typeof(ICaptureStatic),       16777216u)]
    public sealed class BarcodeScanner : ICaptureClass
    {
        /// <summary>
        /// Stays null until InitImpl runs; VideoWidth and VideoHeight report 0 in that state.
        /// </summary>
        private MediaCaptureInit m_mediaCapture;
        /// <summary>
        /// Replaced by ApplySettingsAsync; each rotation re-adjusts whichever settings are stored
        /// here at that moment.
        /// </summary>
        private ScanSettingsProxyImpl m_scanSettings;
        private event DidScanCallback m_didScan;
        private event FailDelegate m_failDelegate;
        private event FailDelegate m_recognitionFailed;
        private event Callback m_orientationChanged;
        /// <summary>
        /// The most recently created scan callback; each new one is built with this as its
        /// predecessor, forming a chain.
        /// </summary>
        private DidScanCallbackImpl m_didScanCallbackInProgress;
        private object m_syncRoot = new object();

        public BarcodeScanner([In] ScanSettingsProxyImpl settingsProxy)
        {
            // Sets a static on DeviceInfo before any capture exists, so it applies process-wide.
            DeviceInfo.usedFramework = "phonegap";
            m_scanSettings = settingsProxy;
        }

        //
        // ICaptureClass interface
        //
        public IAsyncAction InitAsync()
        {
            // Bridges the Task to IAsyncAction so WinRT callers can await it.
            return InitImpl().AsAsyncAction();
        }

        public void AddDidScanDelegate(DidScanCallback cb)
        {
            // Multicast delegate: adding the same handler twice makes it run twice per scan.
            m_didScan += cb;
        }

        public void AddFailDelegate(FailDelegate cb)
        {
            m_failDelegate += cb;
        }

        public void AddRecognitionFailedDelegate(FailDelegate cb)
        {
            m_recognitionFailed += cb;
        }

        public void AddOrientationChangedCallback(Callback cb)
        {
            m_orientationChanged += cb;
        }

        private async Task InitImpl()
        {

            m_mediaCapture = new MediaCaptureInit(null);
            // The camera search is awaited first, so streaming is prepared on the selected device;
            // OnMediaCaptureFailed is passed along so capture errors reach reportFailure.
            var deviceInfo = await CameraSelection.FindCameraFacingOrDefault(m_scanSettings.GetCameraFacingPreference());
            await m_mediaCapture.PrepareForStreamingAsync(deviceInfo, OnMediaCaptureFailed, m_scanSettings.Settings);

            // Recognition errors raised here are forwarded through the UI dispatcher by
            // OnRecognitionFailed.
            m_mediaCapture.Scanner.scanner.onFail += OnRecognitionFailed;

            // From here on until CloseAsync, every display rotation re-rotates the video and the
            // code-location settings.
            DisplayInformation.GetForCurrentView().OrientationChanged += OnOrientationChanged;
        }

        /// <summary>
        /// async void, so the awaited dispatch cannot be observed or caught by the event source.
        /// </summary>
        private async void OnRecognitionFailed(string message)
        {
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => {
                m_recognitionFailed?.Invoke(message);
            });
        }

        private async void OnOrientationChanged(DisplayInformation sender, object args)
        {
            await SetVideoStreamRotationAsync();
        }

        private void OnMediaCaptureFailed(MediaCapture sender, MediaCaptureFailedEventArgs errorEventArgs)
        {
            reportFailure(errorEventArgs.Message);
        }

        //
        // ICaptureController interface
        //
        public IAsyncAction StartAsync(bool paused)
        {
            return StartAsyncImpl(paused).AsAsyncAction();
        }

        public void ResumeScanning()
        {
            // Dereferences the capture directly; calling this before InitAsync throws
            // NullReferenceException.
            m_mediaCapture.Scanner.isRecognitionPaused = false;
        }

        public void PauseScanning()
        {
            m_mediaCapture.Scanner.isRecognitionPaused = true;
        }

        public IAsyncAction StopAsync()
        {
            return StopAsyncImpl().AsAsyncAction();
        }

        private async Task StopAsyncImpl()
        {
            // Only resets camera selection; the capture, its scan subscription and the rotation
            // handler stay in place.
            await CameraSelection.Reset();
        }

        public IAsyncAction CloseAsync()
        {
            // Unhooked before closing so later rotations no longer try to rotate the capture being
            // closed.
            DisplayInformation.GetForCurrentView().OrientationChanged -= OnOrientationChanged;
            return m_mediaCapture.CloseAsync().AsAsyncAction();
        }

        public uint VideoWidth
        {
            get
            {
                // Both checks yield 0 before InitAsync and before a media type is known.
                if (m_mediaCapture == null) return 0;
                if (m_mediaCapture.MediaType == null) return 0;
                return m_mediaCapture.MediaType.width;
            }
        }

        public uint VideoHeight
        {
            get
            {
                if (m_mediaCapture == null) return 0;
                if (m_mediaCapture.MediaType == null) return 0;
                return m_mediaCapture.MediaType.height;
            }
        }

        //
        // Helper members
        //
        private async Task SetVideoStreamRotationAsync()
        {
            try
            {
                // Rotation events can arrive while no capture exists; they are then ignored.
                if (m_mediaCapture != null && m_mediaCapture.Capture != null)
                {
                    // For example, a Portrait display gives 90, which rotates the video and also
                    // adjusts the code-location settings, so scan areas match the rotated frames.
                    int rotation  = RotationAngleFromCurrentDeviceOrientation();
                    await          m_mediaCapture.SetVideoRotationAsync(rotation);
                    m_mediaCapture.Scanner.scanner.applySettings( CodeLocationAdjustment.AdjustToOrientation(m_scanSettings.Settings, rotation, false) );

                    // Runs only after both steps succeed; any exception skips it and goes to
                    // reportFailure instead.
                    m_orientationChanged?.Invoke();
                }
            }
            catch (Exception e)
            {
                reportFailure(e.Message);
            }
        }

        /// <summary>
        /// Same mapping as RotationAngleFromCurrentDeviceOrientation, but expressed as a
        /// VideoRotation; unlisted orientations map to None.
        /// </summary>
        private VideoRotation VideoRotationFromCurrentDeviceRotation()
        {
            var currentOrientation = DisplayInformation.GetForCurrentView().CurrentOrientation;
            switch (currentOrientation)
            {
                case DisplayOrientations.Landscape:
                    return VideoRotation.None;
                case DisplayOrientations.Portrait:
                    return VideoRotation.Clockwise90Degrees;
                case DisplayOrientations.LandscapeFlipped:
                    return VideoRotation.Clockwise180Degrees;
                case DisplayOrientations.PortraitFlipped:
                    return VideoRotation.Clockwise270Degrees;
                default:
            	    return VideoRotation.None;
            }
        }

        /// <summary>
        /// Orientations outside the four listed cases, such as None, fall back to 0 degrees.
        /// </summary>
        private int RotationAngleFromCurrentDeviceOrientation()
        {
            var currentOrientation = DisplayInformation.GetForCurrentView().CurrentOrientation;
            switch (currentOrientation)
            {
                case DisplayOrientations.Landscape:
                    return 0;
                case DisplayOrientations.Portrait:
                    return 90;
                case DisplayOrientations.LandscapeFlipped:
                    return 180;
                case DisplayOrientations.PortraitFlipped:
                    return 270;
                default:
            	    return 0;
            }
        }

        /// <summary>
        /// Lets failures raised on any thread reach the host on the main view's dispatcher; callers
        /// do not wait for delivery.
        /// </summary>
        private async void reportFailure(string message)
        {
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                CoreDispatcherPriority.Normal, () => {
                    m_failDelegate?.Invoke(message);
                });
        }

        private async Task StartAsyncImpl(bool paused)
        {
            try
            {
                // Attaches the handler once however often StartAsync is called, so scan results
                // are delivered only after StartAsync, which starts paused when asked to.
                m_mediaCapture.Scanner.isRecognitionPaused = paused;
                m_mediaCapture.Scanner.DidScan -= OnCodeScanned;
                m_mediaCapture.Scanner.DidScan += OnCodeScanned;

                // Rotation is applied here as well as on orientation events, so the orientation at
                // start is honored before any rotation event occurs.
                m_mediaCapture.SetupFocusControl();
                await SetVideoStreamRotationAsync();

            }
            catch (Exception e)
            {
                // Failures while starting are reported through the fail delegate rather than
                // faulting the returned action.
                reportFailure(e.Message);
            }
        }

        public IAsyncAction ApplySettingsAsync(ScanSettingsProxyImpl settings)
        {
            // Storing the settings first means later rotations adjust the new settings; the
            // current rotation is applied now, and the action completes synchronously.
            m_scanSettings = settings;
            int rotation  = RotationAngleFromCurrentDeviceOrientation();
            m_mediaCapture.Scanner.scanner.applySettings( CodeLocationAdjustment.AdjustToOrientation(settings.Settings, rotation, false) );
            return Task.FromResult(true).AsAsyncAction();
        }

        private async void OnCodeScanned(ScanSession session)
        {
            // With no host handler, the scan is dropped and the callback chain is not extended.
            if (m_didScan != null)
            {
                // create a scan session proxy
                ScanSessionProxyImpl sessionProxy = new ScanSessionProxyImpl(session);
                // Filled from the session before dispatching, while still on the thread that
                // raised the scan.
                sessionProxy.Update();

                // Scans A, B and C create callbacks in that order; C's handler awaits PreviousTask
                // on B's callback, so the host receives them one after another.
                DidScanCallbackImpl didScanCallbackInProgress = new DidScanCallbackImpl(sessionProxy, m_didScanCallbackInProgress);

                // Moves the chain head before dispatch, so the next scan links to this callback
                // even if its handler has not run yet.
                m_didScanCallbackInProgress = didScanCallbackInProgress;

                DispatchedHandler handler = async () => {
                    await didScanCallbackInProgress.PreviousTask();
                    // The pause flag is read at delivery time, not at scan time; a scan queued
                    // before PauseScanning is still suppressed.
                    if (!m_mediaCapture.Scanner.isRecognitionPaused)
                    {
                        m_didScan.Invoke(didScanCallbackInProgress);
                    }
                    else
                    {
                        // Marks the skipped callback finished so later callbacks waiting on it can
                        // proceed.
                        didScanCallbackInProgress.Done();
                    }
                };
                await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, handler);
            }
        }

        //
        // Public interface
        //
        public MediaCapture MediaCaptureSource
        {
            // Throws if read before InitAsync has created the capture.
            get { return m_mediaCapture.Capture; }
        }

        public static string AppKey
        {
            // Static and process-wide: the key is shared by every BarcodeScanner instance.
            get { return EvsanixLicense.AppKey; }
            [param: In] set { EvsanixLicense.AppKey = value; }
        }
    }
}
