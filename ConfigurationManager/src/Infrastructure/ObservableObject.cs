using System;
using System.ComponentModel;

namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// Base of the models and view models: raises PropertyChanged for the bindings.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string strPropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(strPropertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
