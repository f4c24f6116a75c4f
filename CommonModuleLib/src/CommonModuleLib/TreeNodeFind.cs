/*
 * Shows a small fixed-size find dialog with a text box, Find and Cancle buttons, and an Up/Down
 * direction pair. Find raises the FindNode event with the typed text. Subscribers do the search
 * themselves and can read the public radio buttons to get the direction. Cancle clears the text
 * and hides the form without closing it, so the same instance can be shown again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonModuleLib
{
    public class TreeNodeFind : Form
    {
        public delegate void OnFind(object Sender, string text);

        /// <summary>
        /// Subscribers are kept in the private ft delegate, which btn_Find_Click invokes.
        /// </summary>
        public event TreeNodeFind.OnFind FindNode
        {
            add { ft += value; }
            remove { ft -= value; }
        }

        public TreeNodeFind()
        {
            InitializeComponent();
            radio_UpFind.CheckedChanged += new EventHandler(radio_UpFind_CheckedChanged);
            radio_DownFind.CheckedChanged += new EventHandler(radio_DownFind_CheckedChanged);
            radio_DownFind.Checked = true;
        }

        private void radio_DownFind_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps exactly one direction checked; the change may re-enter the other handler,
            // which then finds the state consistent and changes nothing.
            if (radio_DownFind.Checked){
                radio_UpFind.Checked = false;
            }
            else{
                radio_UpFind.Checked = true;
            }
        }

        private void radio_UpFind_CheckedChanged(object sender, EventArgs e)
        {
            if (radio_UpFind.Checked){
                radio_DownFind.Checked = false;
            }
            else{
                radio_DownFind.Checked = true;
            }
        }

        private void btn_Find_Click(object sender, EventArgs e)
        {
            // Copying first means a subscriber removed after the null check cannot cause a null
            // call.
            OnFind handler = ft;
            if (handler != null){
                handler(this, textbox_Find.Text);
            }
        }

        private void btn_Cancle_Click(object sender, EventArgs e)
        {
            textbox_Find.Text = "";
            Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null){
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textbox_Find = new TextBox();
            btn_Find = new Button();
            btn_Cancle = new Button();
            radio_UpFind = new RadioButton();
            radio_DownFind = new RadioButton();
            SuspendLayout();
            textbox_Find.Location = new Point(40, 10);
            textbox_Find.Name = "textbox_Find";
            textbox_Find.Size = new Size(220, 21);
            textbox_Find.TabIndex = 0;
            btn_Find.Location = new Point(294, 9);
            btn_Find.Name = "btn_Find";
            btn_Find.Size = new Size(75, 23);
            btn_Find.TabIndex = 1;
            btn_Find.Text = "Find";
            btn_Find.UseVisualStyleBackColor = true;
            btn_Find.Click += new EventHandler(btn_Find_Click);
            btn_Cancle.Location = new Point(294, 36);
            btn_Cancle.Name = "btn_Cancle";
            btn_Cancle.Size = new Size(75, 23);
            btn_Cancle.TabIndex = 2;
            btn_Cancle.Text = "Cancle";
            btn_Cancle.UseVisualStyleBackColor = true;
            btn_Cancle.Click += new EventHandler(btn_Cancle_Click);
            radio_UpFind.AutoSize = true;
            radio_UpFind.Location = new Point(88, 39);
            radio_UpFind.Name = "radio_UpFind";
            radio_UpFind.Size = new Size(38, 16);
            radio_UpFind.TabIndex = 3;
            radio_UpFind.TabStop = true;
            radio_UpFind.Text = "Up";
            radio_UpFind.UseVisualStyleBackColor = true;
            radio_DownFind.AutoSize = true;
            radio_DownFind.Location = new Point(155, 39);
            radio_DownFind.Name = "radio_DownFind";
            radio_DownFind.Size = new Size(55, 16);
            radio_DownFind.TabIndex = 4;
            radio_DownFind.TabStop = true;
            radio_DownFind.Text = "Down";
            radio_DownFind.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new SizeF(7f, 12f);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(381, 66);
            Controls.Add(radio_DownFind);
            Controls.Add(radio_UpFind);
            Controls.Add(btn_Cancle);
            Controls.Add(btn_Find);
            Controls.Add(textbox_Find);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "TreeNodeFind";
            Text = "TreeNodeFind";
            ResumeLayout(false);
            PerformLayout();
        }

        public RadioButton radio_UpFind;

        public RadioButton radio_DownFind;

        private TextBox textbox_Find;

        private Button btn_Find;

        private Button btn_Cancle;

        private IContainer components = null;

        private OnFind ft;
    }

}
