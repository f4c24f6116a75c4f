/*
 * Holds a user ID with the old and new passwords, all empty by default. It derives from BaseObj
 * rather than BaseCommand.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class PasswordChangeInfo : BaseObj
    {
        public string m_strUserID = "";
        public string m_strNewPassword = "";
        public string m_strOldPassword = "";
        public PasswordChangeInfo Copy()
        {
            return (PasswordChangeInfo)this.MemberwiseClone();
        }
    }
}
