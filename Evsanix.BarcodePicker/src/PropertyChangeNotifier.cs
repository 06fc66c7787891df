/*
 * Declares an internal class that has no members.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Evsanix.BarcodePicker
{
    class PropertyChangeNotifier
    {

    }
}
