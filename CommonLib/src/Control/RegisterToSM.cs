/*
 * Holds registration data: a channel type, address, port and credentials, the SM address and port,
 * a session string, name, description, and a user group by numeric ID and UUID.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class RegisterToSM : BaseCommand
    {
        public CHANNEL_TYPE m_nType;

        public string m_strIPAddr;
        public uint m_nPort;
        public string m_strID;
        public string m_strPassword;

        public string m_strSMIPAddr;
        public uint m_nSMPort;

        public string m_strSession;

        public string m_strName;
        public string m_strDescription;

        public uint m_nUserGroupUID;
        public Guid m_UserGroupUuid;
    }
}
