namespace CommonModuleLib.Controls
{
    partial class SearchModePanel
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.searchModeList = new System.Windows.Forms.Panel();
            this.maskingRadio = new CommonCustomControlLib.CustomRadioButtonEx();
            this.posRadio = new CommonCustomControlLib.CustomRadioButtonEx();
            this.folderRadio = new CommonCustomControlLib.CustomRadioButtonEx();
            this.smartRadio = new CommonCustomControlLib.CustomRadioButtonEx();
            this.basicRadio = new CommonCustomControlLib.CustomRadioButtonEx();
            this.searchModeList.SuspendLayout();
            this.SuspendLayout();
            // 
            // searchModeList
            // 
            this.searchModeList.BackColor = System.Drawing.Color.FromArgb( 45, 45, 45 );
            this.searchModeList.Controls.Add( this.maskingRadio );
            this.searchModeList.Controls.Add( this.posRadio );
            this.searchModeList.Controls.Add( this.folderRadio );
            this.searchModeList.Controls.Add( this.smartRadio );
            this.searchModeList.Controls.Add( this.basicRadio );
            this.searchModeList.Location = new System.Drawing.Point( 0, 0 );
            this.searchModeList.Name = "searchModeList";
            this.searchModeList.Padding = new System.Windows.Forms.Padding( 19, 0, 0, 0 );
            this.searchModeList.Size = new System.Drawing.Size( 220, 122 );
            this.searchModeList.TabIndex = 0;
            // 
            // maskingRadio
            // 
            this.maskingRadio.AutoSize = true;
            this.maskingRadio.Font = new System.Drawing.Font( CommonLib.CommUtil.GetDefaultFont(), 9F );
            this.maskingRadio.ForeColor = System.Drawing.Color.FromArgb( 171, 171, 171 );
            this.maskingRadio.Location = new System.Drawing.Point( 22, 51 );
            this.maskingRadio.Name = "maskingRadio";
            this.maskingRadio.Size = new System.Drawing.Size( 151, 18 );
            this.maskingRadio.Style = CommonCustomControlLib.CustomRadioButtonEx.RadioStyle.Default;
            this.maskingRadio.TabIndex = 1;
            this.maskingRadio.TabStop = true;
            this.maskingRadio.Text = "Privacy Masking Backup";
            this.maskingRadio.UseVisualStyleBackColor = true;
            this.maskingRadio.CheckedChanged += new System.EventHandler( this.searchModeRadio_CheckedChanged );
            // 
            // posRadio
            // 
            this.posRadio.AutoSize = true;
            this.posRadio.Font = new System.Drawing.Font( CommonLib.CommUtil.GetDefaultFont(), 9F );
            this.posRadio.ForeColor = System.Drawing.Color.FromArgb( 171, 171, 171 );
            this.posRadio.Location = new System.Drawing.Point( 22, 101 );
            this.posRadio.Name = "posRadio";
            this.posRadio.Size = new System.Drawing.Size( 89, 18 );
            this.posRadio.Style = CommonCustomControlLib.CustomRadioButtonEx.RadioStyle.Default;
            this.posRadio.TabIndex = 0;
            this.posRadio.TabStop = true;
            this.posRadio.Text = "POS Search";
            this.posRadio.UseVisualStyleBackColor = true;
            this.posRadio.CheckedChanged += new System.EventHandler( this.searchModeRadio_CheckedChanged );
            // 
            // folderRadio
            // 
            this.folderRadio.AutoSize = true;
            this.folderRadio.Font = new System.Drawing.Font( CommonLib.CommUtil.GetDefaultFont(), 9F );
            this.folderRadio.ForeColor = System.Drawing.Color.FromArgb( 171, 171, 171 );
            this.folderRadio.Location = new System.Drawing.Point( 22, 77 );
            this.folderRadio.Name = "folderRadio";
            this.folderRadio.Size = new System.Drawing.Size( 99, 18 );
            this.folderRadio.Style = CommonCustomControlLib.CustomRadioButtonEx.RadioStyle.Default;
            this.folderRadio.TabIndex = 0;
            this.folderRadio.TabStop = true;
            this.folderRadio.Text = "Folder Search";
            this.folderRadio.UseVisualStyleBackColor = true;
            this.folderRadio.CheckedChanged += new System.EventHandler( this.searchModeRadio_CheckedChanged );
            // 
            // smartRadio
            // 
            this.smartRadio.AutoSize = true;
            this.smartRadio.Font = new System.Drawing.Font( CommonLib.CommUtil.GetDefaultFont(), 9F );
            this.smartRadio.ForeColor = System.Drawing.Color.FromArgb( 171, 171, 171 );
            this.smartRadio.Location = new System.Drawing.Point( 22, 27 );
            this.smartRadio.Name = "smartRadio";
            this.smartRadio.Size = new System.Drawing.Size( 120, 18 );
            this.smartRadio.Style = CommonCustomControlLib.CustomRadioButtonEx.RadioStyle.Default;
            this.smartRadio.TabIndex = 0;
            this.smartRadio.TabStop = true;
            this.smartRadio.Text = "Advanced Search";
            this.smartRadio.UseVisualStyleBackColor = true;
            this.smartRadio.CheckedChanged += new System.EventHandler( this.searchModeRadio_CheckedChanged );
            // 
            // basicRadio
            // 
            this.basicRadio.AutoSize = true;
            this.basicRadio.Checked = true;
            this.basicRadio.Font = new System.Drawing.Font( CommonLib.CommUtil.GetDefaultFont(), 9F );
            this.basicRadio.ForeColor = System.Drawing.Color.FromArgb( 171, 171, 171 );
            this.basicRadio.Location = new System.Drawing.Point( 22, 3 );
            this.basicRadio.Name = "basicRadio";
            this.basicRadio.Size = new System.Drawing.Size( 92, 18 );
            this.basicRadio.Style = CommonCustomControlLib.CustomRadioButtonEx.RadioStyle.Default;
            this.basicRadio.TabIndex = 0;
            this.basicRadio.TabStop = true;
            this.basicRadio.Text = "Basic Search";
            this.basicRadio.UseVisualStyleBackColor = true;
            this.basicRadio.CheckedChanged += new System.EventHandler( this.searchModeRadio_CheckedChanged );
            // 
            // SearchModePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb( 45, 45, 45 );
            this.Controls.Add( this.searchModeList );
            this.Name = "SearchModePanel";
            this.Size = new System.Drawing.Size( 497, 147 );
            this.searchModeList.ResumeLayout( false );
            this.searchModeList.PerformLayout();
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.Panel searchModeList;
        private CommonCustomControlLib.CustomRadioButtonEx posRadio;
        private CommonCustomControlLib.CustomRadioButtonEx folderRadio;
        private CommonCustomControlLib.CustomRadioButtonEx smartRadio;
        private CommonCustomControlLib.CustomRadioButtonEx basicRadio;
        private CommonCustomControlLib.CustomRadioButtonEx maskingRadio;
    }
}
