namespace CommonModuleLib
{
    partial class PresetForm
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

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.PresetList = new System.Windows.Forms.ListView();
            this.Btn_DelPreset = new System.Windows.Forms.Button();
            this.btn_AddPreset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PresetList
            // 
            this.PresetList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PresetList.GridLines = true;
            this.PresetList.Location = new System.Drawing.Point(19, 21);
            this.PresetList.Name = "PresetList";
            this.PresetList.Size = new System.Drawing.Size(193, 242);
            this.PresetList.TabIndex = 0;
            this.PresetList.UseCompatibleStateImageBehavior = false;
            this.PresetList.View = System.Windows.Forms.View.Details;
            // 
            // Btn_DelPreset
            // 
            this.Btn_DelPreset.Location = new System.Drawing.Point(137, 281);
            this.Btn_DelPreset.Name = "Btn_DelPreset";
            this.Btn_DelPreset.Size = new System.Drawing.Size(75, 23);
            this.Btn_DelPreset.TabIndex = 1;
            this.Btn_DelPreset.Text = "Delete";
            this.Btn_DelPreset.UseVisualStyleBackColor = true;
            // 
            // btn_AddPreset
            // 
            this.btn_AddPreset.Location = new System.Drawing.Point(56, 281);
            this.btn_AddPreset.Name = "btn_AddPreset";
            this.btn_AddPreset.Size = new System.Drawing.Size(75, 23);
            this.btn_AddPreset.TabIndex = 2;
            this.btn_AddPreset.Text = "Add";
            this.btn_AddPreset.UseVisualStyleBackColor = true;
            // 
            // PresetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(234, 316);
            this.Controls.Add(this.btn_AddPreset);
            this.Controls.Add(this.Btn_DelPreset);
            this.Controls.Add(this.PresetList);
            this.Name = "PresetForm";
            this.Text = "PresetForm";
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.ListView PresetList;
        public System.Windows.Forms.Button Btn_DelPreset;
        public System.Windows.Forms.Button btn_AddPreset;
    }
}
