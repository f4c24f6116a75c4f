/*
 * Holds the message, title and icon type for a dialog with a single button, and raises a change
 * notification for each property. The OK command closes whatever window is passed to it as the
 * command parameter.
 */
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;

namespace ConfigurationManager.ViewModel
{
    internal class OneBtnMessageViewModel : ObservableObject
    {
        protected string message;
        protected string title;
        protected IMAGE_TYPE messageType;

        public string Message
        {
            get { return message; }
            set { message = value; RaisePropertyChanged("Message"); }
        }

        public string Title
        {
            get { return title; }
            set { title = value; RaisePropertyChanged("Title"); }
        }

        public IMAGE_TYPE MessageType
        {
            get { return messageType; }
            set { messageType = value; RaisePropertyChanged("MessageType"); }
        }

        public ICommand OKCommand
        {
            // The window arrives as the command parameter, so the view must bind it. A null
            // parameter would throw in OKExecute.
            get { return new RelayCommand<Window>((window) => OKExecute(window)); }
        }

        void OKExecute(Window messageWindow)
        {
            messageWindow.Close();
        }
    }
}
