/*
 * Exposes the fields of an email channel configuration as bindable properties. Each getter casts
 * the inherited baseConfig to Email and reads one field, and each setter writes that field on the
 * same object, then raises a change notification under the property's name. No copy is kept, so
 * edits land on the config object at once. Because the cast runs on every access, a model built
 * around a config that is not an Email throws InvalidCastException the first time any property is
 * used.
 */
using CommonLib.Channels;
using System.Collections.Generic;

namespace ConfigurationManager.Model
{
    public class EmailModel : UnitModel
    {
        /// <summary>
        /// The base constructor receives the config unchecked; the Email type is only asserted
        /// later, by the cast in each property.
        /// </summary>
        public EmailModel(BaseConfig baseConfig) :
            base(baseConfig)
        {

        }

        public string Subject
        {
            get
            {
                return ((Email)baseConfig).m_strSubject;
            }
            set
            {
                ((Email)baseConfig).m_strSubject = value;
                RaisePropertyChanged("Subject");
            }
        }

        public string SenderName
        {
            get
            {
                return ((Email)baseConfig).m_strSenderName;
            }
            set
            {
                ((Email)baseConfig).m_strSenderName = value;
                RaisePropertyChanged("SenderName");
            }
        }
        public string SenderAddr
        {
            get
            {
                return ((Email)baseConfig).m_strSenderAddr;
            }
            set
            {
                ((Email)baseConfig).m_strSenderAddr = value;
                RaisePropertyChanged("SenderAddr");
            }
        }

        public string SenderServer
        {
            get
            {
                return ((Email)baseConfig).m_strSenderServer;
            }
            set
            {
                ((Email)baseConfig).m_strSenderServer = value;
                RaisePropertyChanged("SenderServer");
            }
        }
        public string SenderID
        {
            get
            {
                return ((Email)baseConfig).m_strSenderID;
            }
            set
            {
                ((Email)baseConfig).m_strSenderID = value;
                RaisePropertyChanged("SenderID");
            }
        }
        public string SenderPwd
        {
            get
            {
                return ((Email)baseConfig).m_strSenderPwd;
            }
            set
            {
                ((Email)baseConfig).m_strSenderPwd = value;
                RaisePropertyChanged("SenderPwd");
            }
        }

        /// <summary>
        /// Passed through without a range check, so any integer set here is stored as the port.
        /// </summary>
        public int SMTPPort
        {
            get
            {
                return ((Email)baseConfig).m_nSMTPPort;
            }
            set
            {
                ((Email)baseConfig).m_nSMTPPort = value;
                RaisePropertyChanged("SMTPPort");
            }
        }

        public bool UseSSL
        {
            get
            {
                return ((Email)baseConfig).m_bUseSSL;
            }
            set
            {
                ((Email)baseConfig).m_bUseSSL = value;
                RaisePropertyChanged("UseSSL");
            }
        }

        /// <summary>
        /// Kept as an int rather than a bool and stored exactly as given; no values are interpreted
        /// here.
        /// </summary>
        public int UseAuthentication
        {
            get
            {
                return ((Email)baseConfig).m_nUseAuthentication;
            }
            set
            {
                ((Email)baseConfig).m_nUseAuthentication = value;
                RaisePropertyChanged("UseAuthentication");
            }
        }

        public int SendInterval
        {
            get
            {
                return ((Email)baseConfig).m_nSendInterval;
            }
            set
            {
                ((Email)baseConfig).m_nSendInterval = value;
                RaisePropertyChanged("SendInterval");
            }
        }

        /// <summary>
        /// A zero-based view of m_nSendInterval for a selection list: index = interval - 1, so
        /// interval 1 reads as index 0 and setting index 2 stores 3. It shares the field with
        /// SendInterval, yet each setter raises only its own name, so a change through one is not
        /// announced under the other.
        /// </summary>
        public int EventDiscardDurationSelectedIdx
        {
            get
            {
                return ((Email)baseConfig).m_nSendInterval - 1;
            }
            set
            {
                ((Email)baseConfig).m_nSendInterval = value + 1;
                RaisePropertyChanged("EventDiscardDurationSelectedIdx");
            }
        }

        /// <summary>
        /// Returns the config's own list reference; adding or removing receivers on it changes the
        /// config directly without a notification, which is raised only when the whole list is
        /// replaced.
        /// </summary>
        public List<Email.Receiver> LstReceiver
        {
            get
            {
                return ((Email)baseConfig).m_lstReceiver;
            }
            set
            {
                ((Email)baseConfig).m_lstReceiver = value;
                RaisePropertyChanged("LstReceiver");
            }
        }
    }
}
