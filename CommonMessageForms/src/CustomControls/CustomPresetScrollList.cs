using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// One row of a preset list: the preset number (0 is the home position), its name and its
    /// pan, tilt and zoom. CommonModuleLib has a CustomListItem of its own for layouts.
    /// </summary>
    public class CustomListItem
    {
        public uint UID;
        public float fPan;
        public float fTilt;
        public float fZoom;
        public string ItemText = "";

        public CustomListItem(string PresetName)
        {
            ItemText = PresetName;
        }

        public override string ToString()
        {
            return string.Format("{0}. {1}", UID, ItemText);
        }
    }

    /// <summary>
    /// The rows of a preset list; PressedItem is the chosen row, null for none.
    /// </summary>
    public class PresetListBox : ListBox
    {
        public CustomListItem PressedItem
        {
            get { return SelectedItem as CustomListItem; }
            set { SelectedIndex = (value == null) ? -1 : Items.IndexOf(value); }
        }
    }

    /// <summary>
    /// Preset list of a PTZ popup with an in-place name editor. Enter or leaving the editor keeps
    /// the typed name and raises OnAddPreset with the row as sender, for a new row and for a
    /// renamed one; Escape or an empty name drops a new row and keeps an old row's name.
    /// </summary>
    public class CustomPresetScrollList : UserControl
    {
        public event EventHandler OnAddPreset;

        public PresetListBox ListControl;
        private TextBox m_txtName;
        private CustomListItem m_EditItem;
        private bool m_bNewItem;

        public CustomPresetScrollList()
        {
            ListControl = new PresetListBox { Dock = DockStyle.Fill, IntegralHeight = false, BorderStyle = BorderStyle.None };
            m_txtName = new TextBox { Visible = false, MaxLength = 32 };
            m_txtName.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                    EndNameEdit(e.KeyCode == Keys.Enter);
            };
            m_txtName.Leave += (s, e) => EndNameEdit(true);
            Controls.Add(m_txtName);
            Controls.Add(ListControl);
        }

        public void Clear()
        {
            m_EditItem = null;
            m_txtName.Visible = false;
            ListControl.Items.Clear();
        }

        public void Add(CustomListItem item)
        {
            ListControl.Items.Add(item);
        }

        public void Delete(CustomListItem item)
        {
            ListControl.Items.Remove(item);
        }

        /// <summary>
        /// Orders the rows by preset number.
        /// </summary>
        public void SortPresetList()
        {
            List<CustomListItem> lstItem = new List<CustomListItem>();
            foreach (CustomListItem item in ListControl.Items)
                lstItem.Add(item);
            lstItem.Sort((a, b) => a.UID.CompareTo(b.UID));
            ListControl.Items.Clear();
            ListControl.Items.AddRange(lstItem.ToArray());
        }

        public void MakeNameTextBoxForADD(CustomListItem item)
        {
            BeginNameEdit(item, true);
        }

        public void MakeNameTextBoxForMODIFY(CustomListItem item)
        {
            BeginNameEdit(item, false);
        }

        private void BeginNameEdit(CustomListItem item, bool bNewItem)
        {
            m_EditItem = item;
            m_bNewItem = bNewItem;
            ListControl.PressedItem = item;
            Rectangle rcItem = ListControl.GetItemRectangle(ListControl.Items.IndexOf(item));
            m_txtName.SetBounds(rcItem.X, rcItem.Y, rcItem.Width, rcItem.Height);
            m_txtName.Text = item.ItemText;
            m_txtName.Visible = true;
            m_txtName.BringToFront();
            m_txtName.Focus();
        }

        private void EndNameEdit(bool bKeep)
        {
            CustomListItem item = m_EditItem;
            if (item == null)
                return;
            m_EditItem = null;
            m_txtName.Visible = false;

            string strName = m_txtName.Text.Trim();
            if (bKeep && strName != "")
            {
                item.ItemText = strName;
                ListControl.Items[ListControl.Items.IndexOf(item)] = item;
                if (OnAddPreset != null)
                    OnAddPreset(item, EventArgs.Empty);
            }
            else if (m_bNewItem)
            {
                Delete(item);
            }
        }
    }
}
