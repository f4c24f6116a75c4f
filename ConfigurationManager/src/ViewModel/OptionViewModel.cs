using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The option dialog of the administrator: the system information (language, which device
    /// name is shown) as the store holds it when the dialog opens.
    /// </summary>
    public class OptionViewModel : ObservableObject
    {
        static OptionViewModel instance;

        private readonly IConfigurationMan configMan;
        private SystemInfoModel systemInfo;

        private OptionViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
        }

        public static OptionViewModel Instance
        {
            get
            {
                if (instance == null) instance = new OptionViewModel();
                return instance;
            }
        }

        public SystemInfoModel SystemInfo
        {
            get { return systemInfo; }
            set { systemInfo = value; RaisePropertyChanged("SystemInfo"); }
        }

        public void StartService()
        {
            SystemInfo sysInfo = configMan.GetSystemInfo() as SystemInfo;
            SystemInfo = sysInfo == null ? null : new SystemInfoModel(sysInfo);
        }
    }
}
