using Evsanix.BarcodePicker.Camera;
#if WINDOWS_UWP
using Evsanix.Recognition.Internal;
#endif
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Evsanix.BarcodePicker.ViewModels;



namespace Evsanix.BarcodePicker
{
    /// <summary>
    /// Available graphical settings for the <see cref="BarcodePicker"/>. The different styles are still experimental.
    /// </summary>
    public enum GuiStyle : int
    {
        /// <summary>
        /// No GUI is displayed on top of the preview.
        /// </summary>
        None = 0,

        /// <summary>
        /// A rectangle is added in the middle of the preview to guide the users and help them align the barcodes.
        /// Default GUI setting.
        /// </summary>
        Rectangle = 1,

        /// <summary>
        /// Default GUI setting: equivalent to `Rectangle`
        /// </summary>
        Default = 1,

        /// <summary>
        /// Experimental laser GUI.
        /// </summary>
        Laser = 2,

        /// <summary>
        /// Locations-only setting with a rectangle overlay, for recognizing static barcodes's locations.
        /// </summary>
        LocationOnly = 3
    };

    /// <summary>
    /// Available settings for the device camera to use.
    /// </summary>
    /// <remarks>(Not all devices have a front camera).</remarks>
    public enum CameraFacingPreference : int
    {
        /// <summary>
        /// To use the front camera
        /// </summary>
        Front = 0,

        /// <summary>
        /// To use the back camera
        /// </summary>
        Back = 1
    };

    /// <summary>
    /// Available level of camera switch control.
    /// </summary>
    public enum CameraSwitchVisibility : int
    {
        /// <summary>
        /// Don't show the camera switch widget.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Show camera switch widget only for devices that are identified as tablets.
        /// </summary>
        OnTablets = 1,

        /// <summary>
        /// Always show the camera switch widget.
        /// </summary>
        Always = 2
    };


    /// <summary>
    /// Resolution presets for scanning. The higher the value, the sharper the image and the higher the resource use, having a direct impact on how fast the device battery drains. It defaults to ResolutionMedium.
    /// </summary>
    public enum VideoResolution : int
    {
        /// <summary>
        /// Medium resolution, this is the default.
        /// </summary>
        Medium = 0,

        /// <summary>
        /// High resolution.
        /// </summary>
        High = 1
    };


    /// <summary>
    /// Barcode scanning callback, receiving the current scanning session.
    /// </summary>
    public delegate void DidScanDelegate(ScanSession session);

    /// <summary>
    /// Callback raised when a <see cref="BarcodePicker"/> fails.
    /// </summary>
    public delegate void PickerFailedEventHandler(BarcodePicker sender, PickerFailedEventArgs ex);
}
