using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Utilities
{
    /// <summary>
    /// Base for bindable objects: raises PropertyChanged, by default for the calling property.
    /// </summary>
    public class NotifyPropertyChange : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
