using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Base of the setting models: tells the bindings that a setting changed.
    /// </summary>
    public class RootModel : ObservableObject
    {
        public RootModel()
        {
        }

        public void NotifyPropertyChanged(string strPropertyName)
        {
            RaisePropertyChanged(strPropertyName);
        }
    }
}
