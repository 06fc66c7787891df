/*
 * Contract for a code item that notifies property changes and exposes a Geometry path, a hash, and
 * an equality test against another item.
 */
using System.ComponentModel;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Evsanix.BarcodePicker.ViewModels
{
    public interface iCodeItem : INotifyPropertyChanged
    {
        Geometry pathData { get; }

        int getCodeHash();

        bool isCodeEqual(iCodeItem that);
    }
}
