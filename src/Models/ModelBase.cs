using System.ComponentModel;

namespace CyvoBex.Models
{
    /// <summary>Base of the bindable models: raises PropertyChanged for a property name.</summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
