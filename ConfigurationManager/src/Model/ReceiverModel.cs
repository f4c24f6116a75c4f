/*
 * Wraps one Email.Receiver entry for display. UserGuID, CC and Address read and write the wrapped
 * receiver's fields directly, while UserName and UserGroupName are held only in this model and
 * must be filled in by whoever creates it. Each setter raises a notification under its own name.
 */
using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using System;

namespace ConfigurationManager.Model
{
    public class ReceiverModel : ObservableObject
    {
        protected Email.Receiver receiver = null;
        private string userName;
        private string userGroupName;

        /// <summary>
        /// The receiver is stored as given; if it is null, any of the pass-through properties
        /// throws NullReferenceException when used.
        /// </summary>
        public ReceiverModel(Email.Receiver receiver)
        {
            this.receiver = receiver;
        }
        #region Common

        /// <summary>
        /// Swapping the wrapped receiver raises only Receiver, so views bound to UserGuID, CC or
        /// Address are not told their values may have changed.
        /// </summary>
        public Email.Receiver Receiver
        {
            get
            {
                return receiver;
            }
            set
            {
                receiver = value;
                RaisePropertyChanged("Receiver");
            }
        }

        public Guid UserGuID
        {
            get
            {
                return receiver.m_nUserGuID;
            }
            set
            {
                receiver.m_nUserGuID = value;
                RaisePropertyChanged("UserGuID");
            }
        }

        public bool CC
        {
            get
            {
                return receiver.m_bCC;
            }
            set
            {
                receiver.m_bCC = value;
                RaisePropertyChanged("CC");
            }
        }
        public string Address
        {
            get
            {
                return receiver.m_strAddress;
            }
            set
            {
                receiver.m_strAddress = value;
                RaisePropertyChanged("Address");
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string UserGroupName
        {
            get
            {
                return userGroupName;
            }
            set
            {
                userGroupName = value;
                RaisePropertyChanged("UserGroupName");
            }
        }
        #endregion
    }
}
