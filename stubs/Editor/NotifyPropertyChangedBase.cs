// Stand-in for the editor framework's view model base (LORVIVIO.Editor): only the members that
// the shortcut menu calls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LORVIVIO.Editor
{
    /// <summary>
    /// Base of objects that tell bindings when a property changes.
    /// </summary>
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field to the value and raises <see cref="PropertyChanged"/> when it changed.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    } // LORVIVIO.Editor.NotifyPropertyChangedBase {Class}
} // LORVIVIO.Editor {Namespace}
