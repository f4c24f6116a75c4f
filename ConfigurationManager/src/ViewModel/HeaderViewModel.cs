using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The main window's header: who is logged in.
    /// </summary>
    public class HeaderViewModel : ObservableObject
    {
        protected string logInUserName;

        public string LogInUserName
        {
            get { return logInUserName; }
        }

        public void SetLogInUserName(string strLogInUser)
        {
            logInUserName = strLogInUser;
            RaisePropertyChanged("LogInUserName");
        }
    }
}
