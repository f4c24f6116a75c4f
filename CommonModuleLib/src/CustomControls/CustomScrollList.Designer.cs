namespace CustomControls
{
    partial class CustomScrollList
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.vScrollBar = new CommonCustomControlLib.CustomVScrollBar();
            this.LayoutListControl = new CustomControls.CustomList();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.pnlMain.Controls.Add(this.vScrollBar);
            this.pnlMain.Controls.Add(this.LayoutListControl);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(280, 219);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.SizeChanged += new System.EventHandler(this.pnlMain_SizeChanged);
            // 
            // vScrollBar
            // 
            this.vScrollBar.ChannelColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.vScrollBar.DownArrowImage = null;
            this.vScrollBar.LargeChange = 1;
            this.vScrollBar.Location = new System.Drawing.Point(171, -3);
            this.vScrollBar.Maximum = 100;
            this.vScrollBar.Minimum = 0;
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.ScrollVisible = true;
            this.vScrollBar.Size = new System.Drawing.Size(12, 100);
            this.vScrollBar.SmallChange = 1;
            this.vScrollBar.TabIndex = 0;
            this.vScrollBar.ScrollAreaImage = CommonModuleLib.Properties.Resources.scroll_area_bg;
            this.vScrollBar.ThumbTopImage = CommonModuleLib.Properties.Resources.scroll_control_top;
            this.vScrollBar.ThumbTopSpanImage = CommonModuleLib.Properties.Resources.scroll_control_bg;
            this.vScrollBar.ThumbBottomSpanImage = CommonModuleLib.Properties.Resources.scroll_control_bg;
            this.vScrollBar.ThumbMiddleImage = CommonModuleLib.Properties.Resources.scroll_control_dot;
            this.vScrollBar.ThumbBottomImage = CommonModuleLib.Properties.Resources.scroll_control_bottom;
            this.vScrollBar.UpArrowImage = null;
            this.vScrollBar.ScrollWidth = 12;
            this.vScrollBar.Value = 0;
            this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // LayoutListControl
            // 
            this.LayoutListControl.AutoSize = true;
            this.LayoutListControl.Name = "label_Monitor";
            this.LayoutListControl.Size = new System.Drawing.Size(250, 1);
            this.LayoutListControl.Location = new System.Drawing.Point(50, 100);
            this.LayoutListControl.TabIndex = 2;
            this.LayoutListControl.SizeChanged += new System.EventHandler(this.LayoutListControl_SizeChanged);
            // 
            // CtrlGroupPaneBarEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Desktop;
            this.Controls.Add(this.pnlMain);
            this.Name = "CustomScrollTree";
            this.Size = new System.Drawing.Size(280, 219);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }



#endregion

        public System.Windows.Forms.Panel pnlMain;
        public CommonCustomControlLib.CustomVScrollBar vScrollBar;
        
        

        public CustomList LayoutListControl;

    }
}
