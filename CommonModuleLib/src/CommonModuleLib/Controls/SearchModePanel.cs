/*
 * Shows five search modes as radio buttons in one panel and reports the user's choice through the
 * OnSearchModeChanged delegate. The value reported is the selected button's Name, such as
 * "folderRadio", and SetSearchMode accepts those same Name strings, so a saved mode can be
 * restored. The Basic Search option starts checked. SetParent must be called before InitLanguage,
 * because InitLanguage reads the localized labels from the parent.
 */
using System;
using System.Windows.Forms;
using CommonCustomControlLib;
using CommonLib;

namespace CommonModuleLib.Controls
{
    public partial class SearchModePanel : UserControl
    {
        #region Variables

        /// <summary>
        /// Assigned by SetParent and read by InitLanguage; while it is still null, InitLanguage
        /// throws.
        /// </summary>
        private MenuComponent m_Parent = null;

        #endregion

        #region Delegate

        public delegate void DeleOnSearchModeChanged( string mode );
        /// <summary>
        /// Receives the Name of the newly checked radio button, not its visible text.
        /// </summary>
        public DeleOnSearchModeChanged OnSearchModeChanged;

        #endregion

        #region Constructor, Deconstructor

        public SearchModePanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        public void SetParent( MenuComponent parent )
        {
            this.m_Parent = parent;
        }

        public void InitLanguage()
        {
            this.basicRadio.Text = this.m_Parent.Strings.str_BasicSearch;
            this.smartRadio.Text = this.m_Parent.Strings.str_SmartSearch;
            this.maskingRadio.Text = this.m_Parent.Strings.str_MaskingBackup;
            this.folderRadio.Text = this.m_Parent.Strings.str_FolderSearch;
            this.posRadio.Text = this.m_Parent.Strings.str_POSSearch;
        }

        #endregion

        #region Events

        /// <summary>
        /// All five radio buttons share this handler. Switching modes fires CheckedChanged on both
        /// the old and the new button, and the Checked test drops the old one, so subscribers hear
        /// each change once.
        /// </summary>
        private void searchModeRadio_CheckedChanged( object sender, EventArgs e )
        {
            if( sender != null )
            {
                if( ((CustomRadioButtonEx)sender).Checked )
                {
                    if( this.OnSearchModeChanged != null )
                        this.OnSearchModeChanged( ((CustomRadioButtonEx)sender).Name );
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// An unmatched name changes nothing. Checking a different button fires the shared handler,
        /// so this also raises OnSearchModeChanged; re-checking the current button raises nothing.
        /// </summary>
        public void SetSearchMode( string sName )
        {
            if( this.basicRadio.Name == sName )
                this.basicRadio.Checked = true;
            if( this.smartRadio.Name == sName )
                this.smartRadio.Checked = true;
            if( this.maskingRadio.Name == sName )
                this.maskingRadio.Checked = true;
            if( this.folderRadio.Name == sName )
                this.folderRadio.Checked = true;
            if( this.posRadio.Name == sName )
                this.posRadio.Checked = true;
        }

        /// <summary>
        /// Only the masking option depends on this permission; disabling the button leaves its
        /// Checked state as it is.
        /// </summary>
        public void SetBackupPermission( bool bPermission )
        {
            this.maskingRadio.Enabled = bPermission;
        }

        #endregion

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            this.basicRadio.CheckedChanged -= new System.EventHandler( searchModeRadio_CheckedChanged );
            this.smartRadio.CheckedChanged -= new System.EventHandler( searchModeRadio_CheckedChanged );
            this.folderRadio.CheckedChanged -= new System.EventHandler( searchModeRadio_CheckedChanged );
            this.posRadio.CheckedChanged -= new System.EventHandler( searchModeRadio_CheckedChanged );

            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion
    }
}
