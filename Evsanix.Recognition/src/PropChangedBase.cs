/*
 * Base class that raises INotifyPropertyChanged events. Subclasses name the changed property
 * either as a string or as a lambda such as () => isEnabled, which is reduced to its member name
 * before the event is raised.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;

namespace Evsanix.Recognition
{
    public abstract class PropChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange(string propertyName = null)
        {
            // CompareExchange with null for both arguments reads the event field atomically into a
            // local, so a subscriber removed on another thread cannot make the handler null
            // between the check and the call.
            PropertyChangedEventHandler ev = Interlocked.CompareExchange(ref PropertyChanged, null, null);
            if (ev != null)
            {
                ev(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            string propertyName = Global.GetMemberInfo(property).Name;
            NotifyOfPropertyChange(propertyName);
        }
    }
}
