/*
 * Exposes two SystemInfo settings for binding: whether the second camera name is shown, offered as
 * a checked and an unchecked property over one flag, and the language type.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class SystemInfoModel : UnitModel
    {
        public SystemInfoModel(BaseConfig baseConfig)
            : base(baseConfig)
        {
        }

        public bool IsCheckedUseDevicesName
        {
            get { return ((SystemInfo)baseConfig).m_bViewCamName2; }
            set
            {
                // Only a true assignment writes; assigning false changes nothing, so the flag is
                // cleared by setting IsUnCheckedUseDevicesName to true.
                if (value == true)
                {
                    ((SystemInfo)baseConfig).m_bViewCamName2 = value;
                    RaisePropertyChanged("IsCheckedUseDevicesName");
                }
            }
        }


        public bool IsUnCheckedUseDevicesName
        {
            get { return !((SystemInfo)baseConfig).m_bViewCamName2; }
            set
            {
                // Setting this to true stores false; a false assignment is ignored, as in the
                // checked counterpart.
                if (value == true)
                {
                    ((SystemInfo)baseConfig).m_bViewCamName2 = !value;
                    RaisePropertyChanged("IsUnCheckedUseDevicesName");
                }
            }
        }

        public LANGUAGE_TYPE Language
        {
            get { return ((SystemInfo)baseConfig).m_nLanguage; }
            set
            {
                ((SystemInfo)baseConfig).m_nLanguage = value;
                RaisePropertyChanged("Language");
            }
        }

    }
}
