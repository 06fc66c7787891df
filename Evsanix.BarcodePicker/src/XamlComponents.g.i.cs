// What the XAML compiler generates for CameraIcon.xaml, TorchIcon.xaml, EvsanixLogo.xaml and
// DefaultStyles.xaml (there is none on every build machine): InitializeComponent, and Connect for
// the markup's x:ConnectionId elements.
namespace Evsanix.BarcodePicker
{
    internal static class XamlComponent
    {
        /// <summary>
        /// Loads the component's markup once; contentLoaded is the component's own flag.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", "4.0.0.0")]
        internal static void Load(object component, ref bool contentLoaded, string file)
        {
            if (contentLoaded)
                return;
            contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(component, new global::System.Uri("ms-appx:///Evsanix.BarcodePicker/src/" + file),
                global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
        }
    }

    partial class CameraIcon : global::Windows.UI.Xaml.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            XamlComponent.Load(this, ref _contentLoaded, "CameraIcon.xaml");
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target)
        {
            if (connectionId == 1)
                ((global::Windows.UI.Xaml.FrameworkElement)target).Loaded += this.userControl_Loaded;
            this._contentLoaded = true;
        }
    }

    partial class TorchIcon
    {
        private bool _contentLoaded;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            XamlComponent.Load(this, ref _contentLoaded, "TorchIcon.xaml");
        }
    }

    partial class EvsanixLogo
    {
        private bool _contentLoaded;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            XamlComponent.Load(this, ref _contentLoaded, "EvsanixLogo.xaml");
        }
    }

    partial class DefaultStyles : global::Windows.UI.Xaml.ResourceDictionary
    {
        private bool _contentLoaded;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            XamlComponent.Load(this, ref _contentLoaded, "DefaultStyles.xaml");
        }
    }
}
