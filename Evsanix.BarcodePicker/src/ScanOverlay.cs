/*
 * Lays out the scanning UI over the camera preview: several view finders, of which GuiStyle makes
 * exactly one visible, plus a torch toggle button and a camera-switch toggle button. The buttons
 * are bound to this panel's own properties for style, checked state and visibility, and the panel
 * raises PropertyChanged for the visibility and state values it changes so those bindings refresh.
 * Torch and camera actions are forwarded to the picker, which is held only through a weak
 * reference, so they do nothing while it is unset or collected. Camera switching works only after
 * initCameraSwitch has found both a front and a back camera.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Evsanix.BarcodePicker.UI;
using Evsanix.Recognition;
using Windows.Foundation;
using Point = Windows.Foundation.Point;

namespace Evsanix.BarcodePicker {
    using Windows.Devices.Enumeration;
    using Windows.UI;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Media;

    /// <summary>
    /// ScanOverlay - contains all the point of interest for scanning.
    /// </summary>
    public class ScanOverlay: Windows.UI.Xaml.Controls.Panel, INotifyPropertyChanged {
        #region Dependency properties

        /// <summary>
        /// Defaults to null, but the constructor assigns the style from DefaultStyles. The torch
        /// button's Style is bound to the TorchButtonStyle property by name.
        /// </summary>
        public static readonly DependencyProperty TorchButtonStyleProperty =
            DependencyProperty.Register("TorchButtonStyle", typeof (Style), typeof (ScanOverlay),
                                        new PropertyMetadata(null));

        /// <summary>
        /// TorchButtonStyle property. Changes the style of the torch button of the scan overlay.
        /// </summary>
        public Style TorchButtonStyle {
            get { return GetValue (TorchButtonStyleProperty) as Style; }
            set { SetValue (TorchButtonStyleProperty, value); }
        }

        public static readonly DependencyProperty SwitchCameraButtonStyleProperty =
            DependencyProperty.Register("SwitchCameraButtonStyle", typeof (Style), typeof (ScanOverlay),
                                        new PropertyMetadata(null));
        /// <summary>
        /// SwitchCameraButtonStyle property. Changes the button which allows selection of back or front camera on phone.
        /// </summary>
        public Style SwitchCameraButtonStyle
        {
            get { return GetValue(SwitchCameraButtonStyleProperty) as Style; }
            set { SetValue(SwitchCameraButtonStyleProperty, value); }
        }

        /// <summary>
        /// No change callback is registered, so visChangeCamera is recomputed only when the CLR
        /// setter below runs; a value written straight through SetValue does not update the button.
        /// </summary>
        public static readonly DependencyProperty CameraSwitchVisibilityProperty =
            DependencyProperty.Register("CameraSwitchVisibility", typeof (CameraSwitchVisibility), typeof (ScanOverlay),
                                        new PropertyMetadata(CameraSwitchVisibility.Never));

        /// <summary>
        /// Returns false until initCameraSwitch has stored a front/back pair; after that, the
        /// CameraSwitchVisibility value decides, e.g. OnTablets gives false on a phone.
        /// </summary>
        private bool shouldShowCameraSwitch()
        {
            if (m_currentCamera < 0 || m_switchBetweenCameras == null)
                return false;

            switch (CameraSwitchVisibility)
            {
                case CameraSwitchVisibility.Never:
                    return false;
                case CameraSwitchVisibility.Always:
                    return true;
                case CameraSwitchVisibility.OnTablets:
                    return !@global.isRunningOnWindowsPhone;
            }
            // Reached only for an integer cast to the enum that matches none of the three cases.
            throw new ArgumentException("Unexpected CameraSwitchVisibility value " + (int)CameraSwitchVisibility);
        }

        /// <summary>
        /// CameraSwitchVisibility property. Determines when the button for switching between cameras is shown.
        /// </summary>
        public CameraSwitchVisibility CameraSwitchVisibility
        {
            get { return (CameraSwitchVisibility)GetValue(CameraSwitchVisibilityProperty); }
            set
            {
                SetValue(CameraSwitchVisibilityProperty, value);
                visChangeCamera = VisibilityHelper.fromBool(shouldShowCameraSwitch());
                NotifyOfPropertyChange(() => visChangeCamera);
             }
        }
        #endregion

        #region Internal
        private ViewFinder m_activeViewFinder;
        private ViewFinder[] m_viewFinders;
        private readonly ToggleButton m_torchButton;
        private readonly ToggleButton m_switchCameraButton;
        #endregion

        #region Construction and layout
        /// <summary>
        /// Makes a view finder for each GuiStyle, the rectangle one active, and the torch and
        /// camera-switch buttons with the default styles, hidden until the picker shows them.
        /// </summary>
        public ScanOverlay() {
            // Lookups further down pick a view finder by its GuiStyle with First, so the styles
            // they ask for must be present in this array.
            m_viewFinders = new ViewFinder[] {
                new RectangularViewFinder(), new LaserLine(), new LogoOnly(GuiStyle.None), new LogoOnly(GuiStyle.LocationOnly)
            };
            foreach (var viewFinder in m_viewFinders) {
                viewFinder.Visibility = Visibility.Collapsed;
                Children.Add(viewFinder);
            }
            // The GuiStyle setter's early return needs an active view finder, which is still null
            // here, so this call always activates a view finder even if m_guiStyle already holds
            // this value.
            GuiStyle = GuiStyle.Rectangle;
            // The field is written directly, so no view finder's FrameVisible is touched during
            // construction.
            m_viewFinderVisible = true;

            var defaults = new DefaultStyles();
            TorchButtonStyle = (Style)defaults["TorchButtonStyle"];
            SwitchCameraButtonStyle = (Style)defaults["SwitchCameraButtonStyle"];
            m_showTorchButton = true;
            // Both visibilities are set before the bindings are created, so the buttons start
            // collapsed and appear only after setTorchButtonVisible or initCameraSwitch.
            visTorchButton = Visibility.Collapsed;
            visChangeCamera = Visibility.Collapsed;
            // The property names are passed as strings and must match the properties below; a
            // misspelled name gives a binding that silently does nothing.
            m_torchButton = addButton(new TorchIcon(), "TorchButtonStyle", "TorchEnabled", "visTorchButton");
            m_switchCameraButton = addButton(new CameraIcon(), "SwitchCameraButtonStyle", "ChangeCameraStatus", "visChangeCamera");

            SizeChanged += onSizeChanged;
        }

        /// <summary>
        /// All three bindings use this panel as their source. IsChecked is two-way, so a click
        /// writes TorchEnabled or ChangeCameraStatus back, and that setter then drives the torch or
        /// the camera change.
        /// </summary>
        private ToggleButton addButton(UIElement icon, string style, string isChecked, string visibility) {
            var button = new ToggleButton { Content = icon };
            button.SetBinding(FrameworkElement.StyleProperty, new Binding { Source = this, Path = new PropertyPath(style) });
            button.SetBinding(ToggleButton.IsCheckedProperty, new Binding { Source = this, Path = new PropertyPath(isChecked), Mode = BindingMode.TwoWay });
            button.SetBinding(UIElement.VisibilityProperty, new Binding { Source = this, Path = new PropertyPath(visibility) });
            Children.Add(button);
            return button;
        }

        protected override Size MeasureOverride(Size availableSize) {
            // An infinite dimension, as inside a ScrollViewer, falls back to 640 by 480, and every
            // child is measured against that same size.
            var size = new Size(double.IsInfinity(availableSize.Width) ? 640 : availableSize.Width,
                                double.IsInfinity(availableSize.Height) ? 480 : availableSize.Height);
            foreach (var child in Children)
                child.Measure(size);
            return size;
        }

        /// <summary>
        /// The view finders fill the overlay; the torch button sits at the top left and the camera
        /// switch at the top right.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            // Example: with a width of 400 and a switch button 48 wide, the button is placed at x
            // = 400 - 10 - 48 = 342, y = 10; Math.Max keeps x at 0 when the overlay is narrower
            // than the button plus margin.
            const double margin = 10;
            foreach (var viewFinder in m_viewFinders)
                viewFinder.Arrange(new Rect(new Point(0, 0), finalSize));
            m_torchButton.Arrange(new Rect(new Point(margin, margin), m_torchButton.DesiredSize));
            m_switchCameraButton.Arrange(new Rect(
                new Point(Math.Max(0, finalSize.Width - margin - m_switchCameraButton.DesiredSize.Width), margin),
                m_switchCameraButton.DesiredSize));
            return finalSize;
        }
        #endregion

        private bool m_viewFinderVisible;
        public bool ViewFinderVisible
        {
            get
            {
                return m_viewFinderVisible;
            }
            set {
                // Only the view finder active now gets FrameVisible; the GuiStyle setter does not
                // apply the stored flag to a view finder it activates later.
                m_viewFinderVisible = value;
                m_activeViewFinder.FrameVisible = value;
            }
        }

        internal void SetScanningHotSpot(Point hotSpot)
        {
            // Sent only to the view finder active now.
            m_activeViewFinder.SetScanningHotSpot(hotSpot);
        }

        /// <summary>
        /// Both size properties read and write the view finder active now, so sizes set before a
        /// GuiStyle change stay with the view finder that was active then.
        /// </summary>
        public Size ViewFinderSizePortrait
        {
            get
            {
                return m_activeViewFinder.PortraitSize;
            }
            set
            {
                m_activeViewFinder.PortraitSize = value;
            }
        }
        public Size ViewFinderSizeLandscape
        {
            get
            {
                return m_activeViewFinder.LandscapeSize;
            }
            set
            {
                m_activeViewFinder.LandscapeSize = value;
            }
        }

        /// <summary>
        /// Always targets the rectangular view finder, whichever style is active.
        /// </summary>
        public double ViewFinderLineWidth
        { 
            get
            {
                return rectangularViewFinder.LineWidth;
            }
            set { rectangularViewFinder.LineWidth = value; }
          }

        #region Handlers

        private void onSizeChanged(object sender, SizeChangedEventArgs e) {
            // Only the view finder active at resize time receives the new preview size.
            m_activeViewFinder.PreviewSize = e.NewSize;
        }
        #endregion
        /// <summary>
        /// Held weakly, so the overlay does not keep the picker alive; Model returns null when it
        /// was never set or the picker has been collected.
        /// </summary>
        private WeakReference<BarcodePicker> m_model = null;

        internal BarcodePicker Model
        {
            get {
                if (m_model == null)
                    return null;
                BarcodePicker result = null;
                if (m_model.TryGetTarget(out result))
                {
                    return result;
                }
                return null;
            }
            set { m_model = new WeakReference<BarcodePicker>(value); }
        }
        internal ViewFinder ViewFinder
        {
            get
            {
                return m_activeViewFinder;
            }
        }

        /// <summary>
        /// First throws InvalidOperationException if no view finder has the style, and the cast
        /// throws if the one found is of another type.
        /// </summary>
        internal RectangularViewFinder rectangularViewFinder
        {
            get { return (RectangularViewFinder) m_viewFinders.First(x => x.GuiStyle == GuiStyle.Rectangle); }
        }

        internal LaserLine laserLine
        {
            get { return (LaserLine)m_viewFinders.First(x => x.GuiStyle == GuiStyle.Laser); }
        }

        private GuiStyle m_guiStyle;
        public GuiStyle GuiStyle
        {
            get { return m_guiStyle; }
            set
            {
                // Setting the style that is already active does nothing; otherwise the previous
                // view finder is collapsed and the matching one shown.
                if (m_guiStyle == value && m_activeViewFinder != null)
                    return;

                m_guiStyle = value;
                if (m_activeViewFinder != null)
                    m_activeViewFinder.Visibility = Visibility.Collapsed;
                m_activeViewFinder = m_viewFinders.First(x => x.GuiStyle == m_guiStyle);
                m_activeViewFinder.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Slot 0 holds the front camera and slot 1 the back one; m_currentCamera is -1 while no
        /// pair is known.
        /// </summary>
        private Windows.Devices.Enumeration.DeviceInformation[] m_switchBetweenCameras = null;
        private int m_currentCamera = -1;

        /// <summary>
        /// Maps a panel to its slot in m_switchBetweenCameras: Front to 0, Back to 1, any other
        /// panel to -1.
        /// </summary>
        private static int panelIndex(DeviceInformation i) {
            var p = i.EnclosureLocation.Panel;
            if (Windows.Devices.Enumeration.Panel.Front == p)
                return 0;
            if (Windows.Devices.Enumeration.Panel.Back == p)
                return 1;
            return -1;
        }

        /// <summary>
        /// Fills one slot per panel from all devices, the last device seen on a panel winning, then
        /// puts selected into its own slot. Example: selected back camera B, all holding front F
        /// and back B2: slots become [F, B], m_currentCamera 1 and ChangeCameraStatus true. If
        /// selected has no enclosure location or is on another panel, or no camera exists on the
        /// opposite panel, the pair is cleared, the switch button is collapsed and false is
        /// returned.
        /// </summary>
        internal bool initCameraSwitch(Windows.Devices.Enumeration.DeviceInformationCollection all,
                                     Windows.Devices.Enumeration.DeviceInformation selected) {
            if (selected.EnclosureLocation != null) {
                DeviceInformation[] foundDevices = new DeviceInformation[2]; 
                int selectedIndex = panelIndex(selected);
                if (selectedIndex >= 0) {
                    foreach (var device in all) {
                        if (device.EnclosureLocation != null) {
                            int deviceIndex = panelIndex(device);
                            if (deviceIndex >= 0)
                                foundDevices[deviceIndex] = device;
                        }
                    }
                    foundDevices[selectedIndex] = selected;
                    if (foundDevices[0] != null && foundDevices[1] != null) {
                        m_switchBetweenCameras = foundDevices;
                        // selected was just stored at selectedIndex, so this finds that index.
                        m_currentCamera = Array.FindIndex(m_switchBetweenCameras, di => di == selected);
                        visChangeCamera = VisibilityHelper.fromBool(shouldShowCameraSwitch());
                        NotifyOfPropertyChange(() => visChangeCamera);
                        // Tells the two-way bound toggle to read the current camera so its checked
                        // state shows front or back.
                        NotifyOfPropertyChange(() => ChangeCameraStatus);
                        return true;
                    }
                }
            }
            m_switchBetweenCameras = null;
            m_currentCamera = -1;
            disableCameraSwitch();
            return false;
        }

        /// <summary>
        /// Bound to the switch button's Visibility; changes reach the button only through
        /// NotifyOfPropertyChange.
        /// </summary>
        public Visibility visChangeCamera { get; private set; }

        internal void disableCameraSwitch() {
            visChangeCamera = Visibility.Collapsed;
            NotifyOfPropertyChange(() => visChangeCamera);
        }

        /// <summary>
        /// True means the back camera (slot 1) is current; false when no pair is known.
        /// </summary>
        public bool ChangeCameraStatus
        {
            get
            {
                if (m_switchBetweenCameras == null || m_currentCamera < 0)
                    return false;
                return m_currentCamera > 0;
            }
            set
            {
                int newValue = value ? 1 : 0;
                // An unchanged value returns early, so writing the current camera again does not
                // restart it.
                if (m_currentCamera == newValue)
                    return;
                m_currentCamera = newValue;
                changeCameraImpl();
            }
        }

        /// <summary>
        /// Closes the camera, waits 100 ms and reopens it on the newly chosen device.
        /// m_currentCamera is read only after the awaits, so a toggle during the delay makes it
        /// open the latest choice.
        /// </summary>
        private async void changeCameraImpl() {
            BarcodePicker picker = Model;
            if (picker != null) {
                await picker.StopScanningAndCloseCameraAsync();
                await Task.Delay(100);  // let the hardware do its thing
                await picker.OpenCameraAndStartScanningAsync(m_switchBetweenCameras[m_currentCamera]);
            }
        }

        public bool TorchButtonVisible
        {
            get { return m_showTorchButton; }
            set
            {
                // Without a picker the flag is only stored; it takes effect at the next
                // setTorchButtonVisible call.
                m_showTorchButton = value;
                BarcodePicker model = Model;
                if (model == null)
                    return;
                setTorchButtonVisible(model.TorchSupported);
            }
        }

        public Visibility visTorchButton { get; private set; }
        
        internal void setTorchButtonVisible(bool b)
        {
            // The button is visible only when the torch is supported and TorchButtonVisible is
            // true.
            visTorchButton = b && m_showTorchButton? Visibility.Visible : Visibility.Collapsed;
            NotifyOfPropertyChange(() => visTorchButton);
        }

        private bool m_showTorchButton;

        /// <summary>
        /// Two-way bound to the torch button; reads false when there is no picker or the torch is
        /// unsupported, and a write without a picker is dropped.
        /// </summary>
        public bool TorchEnabled
        {
            get
            {
                BarcodePicker model = Model;
                if (model == null)
                    return false;
                if (!model.TorchSupported)
                    return false;
                return model.TorchEnabled;
            }
            set
            {
                BarcodePicker model = Model;
                if (model == null)
                    return;
                model.TorchEnabled = value;
            }
        }
        
        /// <summary>
        /// As with CameraSwitchVisibility, the color reaches laserLine only through the CLR setter,
        /// not when the property is set through SetValue.
        /// </summary>
        public static DependencyProperty LaserColorProperty = DependencyProperty.Register("LaserColor", typeof(Color), typeof(ScanOverlay), new PropertyMetadata(LaserLine.kDefaultColor));

        public Color LaserColor {
            get {return (Color)GetValue(LaserColorProperty); }
            set { SetValue(LaserColorProperty, value);
                laserLine.Color = value;
            }
        }

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name is taken from the lambda's member through GetMemberInfo and must match the
        /// binding paths, such as "visTorchButton". The handler is copied first so an unsubscribe
        /// between the null check and the call cannot leave it null.
        /// </summary>
        internal void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            var name = property.GetMemberInfo().Name;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
