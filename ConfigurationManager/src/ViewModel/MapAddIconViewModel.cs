/*
 * Backs a dialog for adding a map image. A browse command opens a file picker limited to JPEG, BMP
 * and PNG, and the chosen file's size decides whether the path is accepted. A file over the limit
 * sets the warning, disables OK and leaves Path unchanged. An accepted file sets Path, clears the
 * warning and enables OK. Shortcut files are refused inside the picker before it can close. Name
 * is a plain bound value that is not checked here.
 */
using System;
using Unity;
using ConfigurationManager.Infrastructure.Localization;
using System.IO;
using System.Windows.Input;
using Microsoft.Win32;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Model;
using CommonMessageForms;

namespace ConfigurationManager.ViewModel
{
    public class MapAddIconViewModel : ObservableObject
    {
        #region Member Variable

        /// <summary>
        /// Limit in bytes, compared with FileInfo.Length. A 50000-byte file passes; a 50001-byte
        /// file is refused.
        /// </summary>
        const Int64 MAX_ICON_SIZE = 50000;

        protected string name;
        protected string path;
        protected bool showSizeWarning;
        protected bool enableOKBtn;

        /// <summary>
        /// Kept as a field so the FileOk handler can read the name being chosen; each browse
        /// replaces it.
        /// </summary>
        OpenFileDialog openFileDialog;

        #endregion // Member Variable

        #region Constructor

        public MapAddIconViewModel()
        {
            // OK starts disabled, so the dialog cannot be confirmed until an acceptable file has
            // been picked.
            ShowSizeWarning = false;
            EnableOKBtn = false;
        }

        #endregion // Constructor

        #region Properties

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
                this.RaisePropertyChanged("Path");
            }
        }

        public ICommand PathCommand
        {
            get
            {
                // A new command object is created on every read of this property.
                return new RelayCommand(PathExecute);
            }
        }

        public bool ShowSizeWarning
        {
            get
            {
                return showSizeWarning;
            }
            set
            {
                showSizeWarning = value;
                this.RaisePropertyChanged("ShowSizeWarning");
            }
        }

        public bool EnableOKBtn
        {
            get
            {
                return enableOKBtn;
            }
            set
            {
                enableOKBtn = value;
                this.RaisePropertyChanged("EnableOKBtn");
            }
        }

        #endregion // Properties

        #region ICommand

        private void PathExecute()
        {
            openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Add Map";
            openFileDialog.Filter = "JPEG, BMP, PNG|*.jpg;*.bmp;*.png;";
            openFileDialog.Multiselect = false;
            // With links not dereferenced, a shortcut comes back as the .lnk file itself rather
            // than its target, so the FileOk handler sees its extension.
            openFileDialog.DereferenceLinks = false;
            openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(openFileDialog_FileOk);
            // If the user cancels the dialog, nothing changes here.
            if (openFileDialog.ShowDialog().Value == true)
            {
                if (File.Exists(openFileDialog.FileName))
                {
                    FileInfo info = new FileInfo(openFileDialog.FileName);

                    // Picking a 60000-byte file after an earlier accepted one keeps the old Path
                    // but disables OK.
                    if (info.Length > MAX_ICON_SIZE)
                    {
                        ShowSizeWarning = true;
                        EnableOKBtn = false;
                    }
                    else
                    {
                        Path = openFileDialog.FileName;
                        ShowSizeWarning = false;
                        EnableOKBtn = true;
                    }
                }
            }
        }

        #endregion // ICommand

        private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string fileExtName = System.IO.Path.GetExtension(openFileDialog.FileName);
            // The comparison ignores case, so ".LNK" is refused too. Setting Cancel keeps the
            // picker open until another file is chosen.
            if ( (System.String.Compare(fileExtName, ".url", true) == 0) || (System.String.Compare(fileExtName, ".lnk", true) == 0) )
                e.Cancel = true;
        }
    }
}
