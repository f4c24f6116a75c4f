/*
 * Exposes a unit's network settings as bindable properties. Every getter and setter goes through
 * NetInfo to the unit's NetworkInfo, so an edit lands in that object rather than in this model,
 * followed by PropertyChanged for that property. Ports are the one place where text is converted.
 */
using System;
using CommonLib;
using CommonLib.Channels;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Editing model of a device's connection: the fields of its network information as the
    /// connection page edits them.
    /// </summary>
    public class DeviceModel : UnitModel
    {
        public DeviceModel(BaseUnit unit)
            : base(unit)
        {
        }

        /// <summary>
        /// Looked up again on every access: a Camera gives its own NetInfo, and any other unit is
        /// cast to BaseComponent, so a unit that is neither throws InvalidCastException from every
        /// property.
        /// </summary>
        private NetworkInfo NetInfo
        {
            get { return baseUnit is Camera ? ((Camera)baseUnit).NetInfo : ((BaseComponent)baseUnit).NetInfo; }
        }

        public CONNECT_TYPE AddressType
        {
            get { return NetInfo.m_nConnectType; }
            set { NetInfo.m_nConnectType = value; RaisePropertyChanged("AddressType"); }
        }

        /// <summary>
        /// The port is shown as text; on set ToPort converts it, so "8080" stores 8080 while
        /// "70000" or "abc" stores 0.
        /// </summary>
        public string DevicePort
        {
            get { return NetInfo.GetPort(ADDRESS_TYPE.ADDRESS_DEVICE).ToString(); }
            set { NetInfo.SetPort(ADDRESS_TYPE.ADDRESS_DEVICE, ToPort(value)); RaisePropertyChanged("DevicePort"); }
        }

        public string HTTPPort
        {
            get { return NetInfo.GetPort(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP).ToString(); }
            set { NetInfo.SetPort(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP, ToPort(value)); RaisePropertyChanged("HTTPPort"); }
        }

        public string ID
        {
            get { return NetInfo.m_strID; }
            set { NetInfo.m_strID = value; RaisePropertyChanged("ID"); }
        }

        public string Password
        {
            get { return NetInfo.m_strPassword; }
            set { NetInfo.m_strPassword = value; RaisePropertyChanged("Password"); }
        }

        /// <summary>
        /// The three extra passwords are entries 0, 1 and 2 of one array, which must hold at least
        /// three entries before these are read or set.
        /// </summary>
        public string AdditionalPassword1
        {
            get { return NetInfo.m_arrAdditionalPassword[0]; }
            set { NetInfo.m_arrAdditionalPassword[0] = value; RaisePropertyChanged("AdditionalPassword1"); }
        }

        public string AdditionalPassword2
        {
            get { return NetInfo.m_arrAdditionalPassword[1]; }
            set { NetInfo.m_arrAdditionalPassword[1] = value; RaisePropertyChanged("AdditionalPassword2"); }
        }

        public string AdditionalPassword3
        {
            get { return NetInfo.m_arrAdditionalPassword[2]; }
            set { NetInfo.m_arrAdditionalPassword[2] = value; RaisePropertyChanged("AdditionalPassword3"); }
        }

        public string MACAll
        {
            get { return NetInfo.m_strMacAddress; }
            set { NetInfo.m_strMacAddress = value; RaisePropertyChanged("MACAll"); }
        }

        public string Model
        {
            get { return NetInfo.m_strModelName; }
            set { NetInfo.m_strModelName = value; RaisePropertyChanged("Model"); }
        }

        public DEVICE_PROTOCOL_TYPE ProtocolType
        {
            get { return NetInfo.m_nDevProtocolType; }
            set { NetInfo.m_nDevProtocolType = value; RaisePropertyChanged("ProtocolType"); }
        }

        public MEDIA_PROTOCOL_TYPE SunapiMediaProtocolType
        {
            get { return NetInfo.m_nMedProtocolType; }
            set { NetInfo.m_nMedProtocolType = value; RaisePropertyChanged("SunapiMediaProtocolType"); }
        }

        /// <summary>
        /// Text that is no port (empty, not a number, above 65535) stores 0.
        /// </summary>
        private static ushort ToPort(string strPort)
        {
            // TryParse also accepts surrounding spaces, so " 554 " gives 554; an input of "0"
            // stores the same 0 as a rejected one, so the two cannot be told apart afterwards.
            ushort nPort;
            return ushort.TryParse(strPort, out nPort) ? nPort : (ushort)0;
        }
    }
}
