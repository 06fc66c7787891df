/*
 * Torch icon control whose only code loads its XAML content through InitializeComponent;
 * ScanOverlay uses it as the content of the torch toggle button.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace Evsanix.BarcodePicker
{
    public sealed partial class TorchIcon : Windows.UI.Xaml.Controls.UserControl
    {
        public TorchIcon()
        {
            this.InitializeComponent();
        }
    }
}
