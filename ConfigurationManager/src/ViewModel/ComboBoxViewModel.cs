/*
 * Holds a list of strings to choose from and the chosen string, and raises a change notice when
 * either property is replaced. The OK and Cancel commands take the dialog window as their
 * parameter, set its DialogResult to true or false and close it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public class ComboBoxViewModel : ObservableObject
    {
        private string selectedValue;
        public string SelectedValue
        {
            get { return selectedValue; }
            set
            {
                selectedValue = value;
                RaisePropertyChanged("SelectedValue");
            }
        }

        private ObservableCollection<string> sourceValues;
        public ObservableCollection<string> SourceValues
        {
            get { return sourceValues; }
            set
            {
                sourceValues = value;
                RaisePropertyChanged("SourceValues");
            }
        }
        #region Command
        public ICommand OKCommand
        {
            // A new RelayCommand is made on each read, and the bound window must be passed as the
            // command parameter.
            get { return new RelayCommand<Window>((window) => OKExecute(window)); }
        }
        private void OKExecute(Window messageWindow)
        {
            // DialogResult is set before Close so that ShowDialog returns true to its caller.
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>((window) => CancelExecute(window)); }
        }
        private void CancelExecute(Window messageWindow)
        {
            messageWindow.DialogResult = false;
            messageWindow.Close();
        }
        #endregion
    }
}
