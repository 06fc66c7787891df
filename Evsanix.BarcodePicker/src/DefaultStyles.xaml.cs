/*
 * Constructs the DefaultStyles partial class, loading its XAML markup through InitializeComponent.
 */
namespace Evsanix.BarcodePicker
{
	public sealed partial class DefaultStyles
	{
		public DefaultStyles()
		{
			this.InitializeComponent();
		}
	}
}
