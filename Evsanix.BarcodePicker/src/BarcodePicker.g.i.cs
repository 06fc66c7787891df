// What the XAML compiler generates for BarcodePicker.xaml (there is none on every build machine):
// the x:Name fields, InitializeComponent, and Connect for the markup's x:ConnectionId elements.
namespace Evsanix.BarcodePicker
{
    partial class BarcodePicker : global::Windows.UI.Xaml.Markup.IComponentConnector
    {
        private global::Windows.UI.Xaml.Controls.Grid layoutRoot;
        private global::Windows.UI.Xaml.VisualStateGroup vsg;
        private global::Windows.UI.Xaml.VisualState stopped;
        private global::Windows.UI.Xaml.VisualState pending;
        private global::Windows.UI.Xaml.VisualState capturing;
        private global::Windows.UI.Xaml.Controls.Grid panelCapture;
        private global::Windows.UI.Xaml.Controls.CaptureElement captureElement;
        private global::Windows.UI.Xaml.Controls.ItemsControl codeItems;
        private global::Windows.UI.Xaml.Controls.Viewbox scanOverlayParent;
        private global::Windows.UI.Xaml.Controls.StackPanel panelPending;
        private global::Windows.UI.Xaml.Controls.Grid panelError;
        private global::Windows.UI.Xaml.Controls.TextBlock errorText;
        private bool _contentLoaded;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            XamlComponent.Load(this, ref _contentLoaded, "BarcodePicker.xaml");
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
                ((global::Windows.UI.Xaml.FrameworkElement)target).Loaded += this.onLoaded;
                ((global::Windows.UI.Xaml.FrameworkElement)target).Unloaded += this.onUnloaded;
                break;
            case 2: layoutRoot = (global::Windows.UI.Xaml.Controls.Grid)target; break;
            case 3: vsg = (global::Windows.UI.Xaml.VisualStateGroup)target; break;
            case 4: stopped = (global::Windows.UI.Xaml.VisualState)target; break;
            case 5: pending = (global::Windows.UI.Xaml.VisualState)target; break;
            case 6: capturing = (global::Windows.UI.Xaml.VisualState)target; break;
            case 7: panelCapture = (global::Windows.UI.Xaml.Controls.Grid)target; break;
            case 8: captureElement = (global::Windows.UI.Xaml.Controls.CaptureElement)target; break;
            case 9: codeItems = (global::Windows.UI.Xaml.Controls.ItemsControl)target; break;
            case 10: scanOverlayParent = (global::Windows.UI.Xaml.Controls.Viewbox)target; break;
            case 11: panelPending = (global::Windows.UI.Xaml.Controls.StackPanel)target; break;
            case 12: panelError = (global::Windows.UI.Xaml.Controls.Grid)target; break;
            case 13: errorText = (global::Windows.UI.Xaml.Controls.TextBlock)target; break;
            }
            this._contentLoaded = true;
        }
    }
}
