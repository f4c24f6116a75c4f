/*
 * Backs a two-button message dialog with a bindable title, message, image type, note text and note
 * visibility, plus two flags for checkbox options. Each setter stores its value and then raises a
 * change notification under the property's name. The OK and Cancel commands take the dialog Window
 * as their parameter, set its DialogResult to true or false, and close it. The code that opened
 * the dialog can then read the choice along with the bound flags and note.
 */
using ConfigurationManager.Infrastructure;
using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
{
    public class TwoBtnMessageViewModel : ObservableObject
    {
        public TwoBtnMessageViewModel()
        {
            // The note text box starts collapsed; callers set IsNoteTextBoxVisible to show it.
            this.IsNoteTextBoxVisible = Visibility.Collapsed;
        }
        
        protected string message;

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                RaisePropertyChanged("Message");
            }
        }

        protected string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }        
        protected Infrastructure.IMAGE_TYPE messageType;

        public Infrastructure.IMAGE_TYPE MessageType
        {
            get { return messageType; }
            set
            {
                messageType = value;
                RaisePropertyChanged("MessageType");
            }
        }

        private bool isCheckedDelRecordFile;

        public bool IsCheckedDelRecordFile
        {
            get { return isCheckedDelRecordFile; }
            set
            {
                isCheckedDelRecordFile = value;
                RaisePropertyChanged("IsCheckedDelRecordFile");
            }
        }

        private bool isMSCamera;

        public bool IsMSCamera
        {
            get { return isMSCamera; }
            set
            {
                isMSCamera = value;
                RaisePropertyChanged("IsMSCamera");
            }
        }

        protected Visibility isNoteTextBoxVisible;

        public Visibility IsNoteTextBoxVisible
        {
            get { return isNoteTextBoxVisible; }
            set
            {
                isNoteTextBoxVisible = value;
                RaisePropertyChanged("IsNoteTextBoxVisible");
            }
        }

        protected string note;

        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                RaisePropertyChanged("Note");
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each get, and the view must pass the dialog Window as the
        /// command parameter.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<Window>(messageWindow => OKExecute(messageWindow));
            }
        }

        /// <summary>
        /// DialogResult true is what the caller's ShowDialog returns; in WPF, setting it requires
        /// the window to have been opened with ShowDialog.
        /// </summary>
        private void OKExecute(Window messageWindow)
        {
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<Window>(window => CancelExecute(window));
            }
        }

        /// <summary>
        /// Mirrors OKExecute but with DialogResult false, so Cancel can be told apart from OK after
        /// the dialog closes.
        /// </summary>
        private void CancelExecute(Window messageWindow)
        {
            messageWindow.DialogResult = false;
            messageWindow.Close();
        }
    }
}
