/*
 * Wraps a single MediaCapture for video-only preview. InitializeAsync must run first for the
 * chosen device; after that, a frame-access effect can be attached to the preview stream, preview
 * can be started and stopped, and its rotation set. The m_initialized flag is set after
 * initialization and cleared on Dispose, or when clearing effects hits a disposed capture or an
 * argument error. That flag decides whether rotation changes are applied. Stopping preview races
 * the operation against the capture's Failed event, so callers get a bool rather than waiting on a
 * capture that has failed.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Media.Capture;
using Windows.Foundation.Collections;
using Windows.Media.Devices;
using VideoInputRT.Interop;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker
{
    class MediaCaptureEx : IDisposable
    {
        private readonly Windows.Media.Capture.MediaCapture m_capture = new Windows.Media.Capture.MediaCapture();
        /// <summary>
        /// True only after InitializeAsync completes, until Dispose or a failed effect removal
        /// clears it; while it is false, SetVideoRotationAsync does nothing.
        /// </summary>
        private bool m_initialized = false;

        public Windows.Media.Capture.MediaCapture Capture
        {
            get { return m_capture; }
        }

        /// <summary>
        /// Key under which the rotation angle is stored in the preview stream's property set.
        /// </summary>
        static readonly Guid MF_MT_VIDEO_ROTATION = new Guid("C380465D-2271-428C-9B83-ECEA3B4A85C1");

        public async Task InitializeAsync(string videoDeviceId)
        {
            Logger.trace("Initializing MediaCapture");
            var settings = new Windows.Media.Capture.MediaCaptureInitializationSettings();
            settings.StreamingCaptureMode = Windows.Media.Capture.StreamingCaptureMode.Video;
            settings.VideoDeviceId = videoDeviceId;
            // If this call throws, the flag stays false and later rotation requests are ignored.
            await m_capture.InitializeAsync(settings);
            m_initialized = true;
        }

        public void Dispose()
        {
            m_capture.Dispose();
            m_initialized = false;
        }

        /// <summary>
        /// Subscriptions go straight to the wrapped capture's Failed event, which runOrFail listens
        /// to.
        /// </summary>
        public event MediaCaptureFailedEventHandler Failed
        {
            add { m_capture.Failed += value; }
            remove { m_capture.Failed -= value; }
        }

        public VideoDeviceController VideoDeviceController
        {
            get { return m_capture.VideoDeviceController; }
        }

        /// <summary>
        /// Failures are logged and passed on, so the caller learns that no frames will come.
        /// </summary>
        public async Task AddMftAsync(string effectActivationID, iFrameAccessClient client)
        {
            try
            {
                PropertySet mftProps = new PropertySet();
                // The effect receives the client through this property set under the key "client".
                mftProps["client"] = client;
                await m_capture.AddEffectAsync(MediaStreamType.VideoPreview, effectActivationID, mftProps);
            }
            catch (Exception ex)
            {
                Logger.log(ex);
                throw;
            }
        }

        public async Task RemoveMftAsync()
        {
            try
            {
               // A disposed capture or an argument error is taken to mean the capture is no longer
               // usable, so the flag is cleared and the error is not passed on; other exceptions
               // still propagate.
               await m_capture.ClearEffectsAsync(MediaStreamType.VideoPreview);
            }
            catch (ObjectDisposedException)
            {
                m_initialized = false;
            }
            catch (ArgumentException)
            {
                m_initialized = false;
            }
        }

        public async Task StartPreviewAsync()
        {
            await m_capture.StartPreviewAsync();
        }

        /// <summary>
        /// Subscribes a handler that completes tcsFailed, then awaits whichever finishes first: the
        /// action's task or that signal. Returns false if Failed fired first and true if the
        /// action's task finished first. The finally block unsubscribes the handler so it does not
        /// outlive the call.
        /// </summary>
        async Task<bool> runOrFail(Func<Windows.Foundation.IAsyncAction> asyncFunc)
        {
            var tcsFailed = new TaskCompletionSource<bool>();
            Windows.Media.Capture.MediaCaptureFailedEventHandler handler = (Windows.Media.Capture.MediaCapture sender, Windows.Media.Capture.MediaCaptureFailedEventArgs errorEventArgs)
                                                                           => { tcsFailed.SetResult(false); };
            Failed += handler;
            try
            {
                Task completed = await Task.WhenAny(asyncFunc().AsTask(), tcsFailed.Task);
                if (completed == tcsFailed.Task)
                    return false;
                return true; // operation SUCCEEDED
            }
            finally
            {
                Failed -= handler;
            }
        }

        public Task<Boolean> StopPreviewAsync()
        {
            return runOrFail(() => { return m_capture.StopPreviewAsync(); });
        }

        public async Task SetVideoRotationAsync(int rotationAngle)
        {
            // For example 0, 90 and 270 pass while -90 and 45 throw; larger multiples such as 360
            // are not rejected here.
            if (rotationAngle < 0 || (rotationAngle % 90) != 0)
            {
                throw new ArgumentException("Invalid rotation angle, must be positive, and multiple of 90");
            }

            // Before initialization or after disposal, this returns without applying the rotation
            // and without an error.
            if (m_initialized)
            {
                var videoDeviceController = m_capture.VideoDeviceController;
                if (videoDeviceController != null)
                {
                    // The active preview format gets the rotation attribute, and that format is
                    // applied back to the preview stream.
                    var streamProperties = videoDeviceController.GetMediaStreamProperties(MediaStreamType.VideoPreview);

                    if (streamProperties != null)
                    {
                        streamProperties.Properties.Add(MF_MT_VIDEO_ROTATION, (uint)rotationAngle);

                        try
                        {
                            await m_capture.SetEncodingPropertiesAsync(MediaStreamType.VideoPreview, streamProperties, null);
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and swallowed, so the caller is not told the
                            // rotation was not applied.
                            Logger.log(ex, "Failed to set preview rotation");
                        }
                    }
                }
            }
        }
    }
}
