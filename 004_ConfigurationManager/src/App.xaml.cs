using System.Windows;
using CommonLib.Channels;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager
{
    /// <summary>
    /// The configuration program: the container its screens resolve their services from.
    /// </summary>
    public partial class App : Application
    {
        private static readonly IUnityContainer m_Container = new UnityContainer();
        private static readonly SetupManager m_SetupManager = new SetupManager();

        public static IUnityContainer GetContainer()
        {
            return m_Container;
        }

        public static SetupManager GetSetupManager()
        {
            return m_SetupManager;
        }

        /// <summary>
        /// True when the system shows the second device name (Name2) instead of the first.
        /// </summary>
        public static bool GetUseDeviceName()
        {
            IConfigurationMan configMan = m_Container.IsRegistered<IConfigurationMan>() ? m_Container.Resolve<IConfigurationMan>() : null;
            SystemInfo systemInfo = configMan != null ? configMan.GetSystemInfo() as SystemInfo : null;
            return systemInfo != null && systemInfo.m_bViewCamName2;
        }
    }
}
