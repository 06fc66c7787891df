/*
 * Camera icon that, once loaded, listens to the Click of a ToggleButton found through ancestor and
 * moves itself to the "stateBack" visual state when that button is checked, or to "stateFront"
 * when it is not.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;


namespace Evsanix.BarcodePicker
{
    using Windows.UI.Xaml.Controls;

    public sealed partial class CameraIcon : UserControl
    {
        public CameraIcon()
        {
            this.InitializeComponent();
        }

        private void userControl_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            Windows.UI.Xaml.Controls.Primitives.ToggleButton b = this.ancestor<ToggleButton>();
            // If no enclosing ToggleButton is found, no handler is attached and the icon stays in
            // its initial state.
            if (b == null)
                return;
            b.Click += button_Click;
        }

        private void button_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // For a button whose IsChecked is null, Value throws InvalidOperationException.
            bool back = ((ToggleButton)sender).IsChecked.Value;
            string state = back ? "stateBack" : "stateFront";
            Windows.UI.Xaml.VisualStateManager.GoToState(this, state, true);
        }
    }
}
