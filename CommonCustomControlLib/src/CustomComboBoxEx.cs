using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonCustomControlLib
{
    /// <summary>
    /// Whether the text of a CustomComboBoxEx can be typed or only picked from the list.
    /// </summary>
    public enum ComboBoxStyle
    {
        DropDownList,
        Basic,
    }

    /// <summary>
    /// The side of the box on which the list opens.
    /// </summary>
    public enum ITEM_DIRECTION
    {
        BOTTOM,
        TopToBottom = BOTTOM,
    }

    /// <summary>
    /// Base of the skinned combo boxes; it gives the style and direction names as the panels
    /// reach them through the box's type.
    /// </summary>
    public class CustomComboBox : System.Windows.Forms.ComboBox
    {
        public static class ComboBoxStyle
        {
            public const CommonCustomControlLib.ComboBoxStyle Basic = CommonCustomControlLib.ComboBoxStyle.Basic;
        }

        public static class DirectionStyle
        {
            public const ITEM_DIRECTION TopToBottom = ITEM_DIRECTION.TopToBottom;
        }
    }

    /// <summary>
    /// Skinned combo box whose items carry a type string beside their text. The box is drawn with
    /// BackgroundImageSet[0] behind the text, the list rows with DropDownListColor (0 normal, 3
    /// selected) and the text with ForeColorSet (0 normal, 3 disabled). An index set before its item
    /// exists is kept and selected once Add brings the item.
    /// </summary>
    public class CustomComboBoxEx : CustomComboBox, ISupportInitialize
    {
        private class ComboItem
        {
            public string m_strText;
            public string m_strType;

            public override string ToString()
            {
                return m_strText;
            }
        }

        private int m_nPendingIndex = -1;
        private CommonCustomControlLib.ComboBoxStyle m_nStyle;

        public event EventHandler SelectionChanged;

        public CustomComboBoxEx()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        }

        public Image[] BackgroundImageSet { get; set; }
        public Image[] DropDownAreaImageSet { get; set; }
        public Color[] DropDownListColor { get; set; }
        public Color[] ForeColorSet { get; set; }
        public Image ScrollAreaImage { get; set; }
        public Image ThumbTopImage { get; set; }
        public Image ThumbTopSpanImage { get; set; }
        public Image ThumbMiddleImage { get; set; }
        public Image ThumbBottomImage { get; set; }
        public Image ThumbBottomSpanImage { get; set; }
        public ITEM_DIRECTION Direction { get; set; }
        public int EditAbleIndex { get; set; }
        public int nMaxDefaultViewer { get; set; }
        public bool SearchEnabled { get; set; }
        public MAN_TYPE CurrentManType { get; set; }

        /// <summary>
        /// Left inset of the text, in pixels.
        /// </summary>
        public int HorizontalMargin { get; set; }

        public CommonCustomControlLib.ComboBoxStyle Style
        {
            get { return m_nStyle; }
            set
            {
                m_nStyle = value;
                DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            }
        }

        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                if (value < Items.Count)
                    base.SelectedIndex = value;
                else
                    m_nPendingIndex = value;
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public void Clear()
        {
            Items.Clear();
        }

        public void Add(string strText)
        {
            Add(strText, "");
        }

        /// <summary>
        /// The text of the item at nIndex; empty for an index with no item.
        /// </summary>
        public string GetItemText(int nIndex)
        {
            return (nIndex >= 0 && nIndex < Items.Count) ? Items[nIndex].ToString() : "";
        }

        public void Add(string strText, string strType)
        {
            Items.Add(new ComboItem { m_strText = strText, m_strType = strType });
            if (Items.Count - 1 == m_nPendingIndex)
                base.SelectedIndex = m_nPendingIndex;
        }

        /// <summary>
        /// The type string of the selected item; empty when nothing is selected.
        /// </summary>
        public string GetItemType()
        {
            ComboItem item = SelectedItem as ComboItem;
            return (item == null) ? "" : item.m_strType;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            bool bSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit && BackgroundImageSet != null && BackgroundImageSet[0] != null)
                e.Graphics.DrawImage(BackgroundImageSet[0], e.Bounds);
            else if (DropDownListColor != null)
                using (SolidBrush brush = new SolidBrush(DropDownListColor[bSelected ? 3 : 0]))
                    e.Graphics.FillRectangle(brush, e.Bounds);
            else
                e.DrawBackground();

            if (e.Index >= 0)
            {
                Color color = (ForeColorSet == null) ? ForeColor : ForeColorSet[Enabled ? 0 : 3];
                Rectangle rcText = new Rectangle(e.Bounds.X + HorizontalMargin, e.Bounds.Y, e.Bounds.Width - HorizontalMargin, e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), Font, rcText, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }
    }
}
