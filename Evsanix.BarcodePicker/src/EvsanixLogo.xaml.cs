/*
 * A XAML user control whose constructor loads its markup and whose LogoSize returns the fixed size
 * 42 by 6.3 on every read.
 */
using Windows.Foundation;
using Windows.UI.Xaml.Controls;

namespace Evsanix.BarcodePicker
{
    sealed partial class EvsanixLogo : UserControl
    {
        public Size LogoSize
        {
            get
            {
                return new Size(42.0, 6.3);
            }
        }

        public EvsanixLogo()
        {
            this.InitializeComponent();
        }
    }
}
