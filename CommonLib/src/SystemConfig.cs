using System;
using System.Configuration;

namespace CommonLib
{
    /// <summary>
    /// The service's settings, read from the appSettings of the program's .config file.
    /// </summary>
    public static class SystemConfig
    {
        /// <summary>
        /// Returns the default when the key is missing or its text does not convert to T.
        /// </summary>
        public static T GetValue<T>(string strKey, T defValue)
        {
            string strValue = ConfigurationManager.AppSettings[strKey];
            if (string.IsNullOrEmpty(strValue))
                return defValue;

            try
            {
                return (T)Convert.ChangeType(strValue, typeof(T));
            }
            catch (Exception)
            {
                return defValue;
            }
        }
    }
}
