using Windows.Media.Devices;

namespace Evsanix.BarcodePicker.Camera
{
    // A focus control determines what to do about focus. 
    internal abstract class iFocusControl
    {
        /// <summary>
        /// This reads only FocusControl.Supported on the given controller.
        /// </summary>
        internal static bool IsAutoFocusSupported(VideoDeviceController device)
        {
            return device.FocusControl.Supported;
        }


        /// <summary>
        /// Method that produces a focus control for a device. 
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static iFocusControl CreateFocusControlForVideoController(VideoDeviceController device)
        {
            // Devices without focus control get a no-op strategy, so callers can call Start and
            // Stop without checking support.
            if (!IsAutoFocusSupported(device))
            {
                return new NoFocusControl();
            }

            return new RepeatedTriggerAutoFocus(device);
        }
        public abstract void Stop();

        public abstract void Start();
    }

    /// <summary>
    /// No focus control for devices that don't support it. 
    /// </summary>
    internal class NoFocusControl : iFocusControl
    {
        public override void Start()
        {
        }

        public override void Stop()
        {
        }
    }
}
