using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonCustomControlLib
{
    /// <summary>
    /// A read-only list in rows and text columns. Each cell keeps the inserted value in Tag and
    /// shows it as text in Value; dates and times are shown in DateFormatType and TimeFormatType.
    /// </summary>
    public class DataListViewEx : DataGridView
    {
        public enum DATALISTVIEW_STYLE
        {
            NEW_STYLE,
            DATA,
        }

        /// <summary>
        /// When set, the column headers answer clicks (sorting); otherwise they do not.
        /// </summary>
        public bool m_bUseColumnHeaderMouseClick = false;

        private DATALISTVIEW_STYLE m_nStyle;
        private DataGridViewCellMouseEventHandler m_CellMouseClick;

        public DataListViewEx()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            IsAbleSelect = true;
        }

        /// <summary>
        /// False keeps the rows from being selected by a click; the owner may still select by code.
        /// </summary>
        public bool IsAbleSelect { get; set; }

        /// <summary>
        /// Whether a click on a cell with no value counts as a choice.
        /// </summary>
        public bool AbleSelectEmptyCell { get; set; }

        /// <summary>
        /// Whether several rows may be chosen at once.
        /// </summary>
        public bool IsAbleChoiceSelect
        {
            get { return MultiSelect; }
            set { MultiSelect = value; }
        }

        public DATE_FORMAT_TYPE DateFormatType { get; set; }
        public TIME_FORMAT_TYPE TimeFormatType { get; set; }

        public float FontSize
        {
            get { return Font.Size; }
            set { Font = new Font(Font.FontFamily, value, Font.Style); }
        }

        /// <summary>
        /// NEW_STYLE and DATA: grey rows, a dark header and a blue selection.
        /// </summary>
        public DATALISTVIEW_STYLE DataListViewStyle
        {
            get { return m_nStyle; }
            set
            {
                m_nStyle = value;
                EnableHeadersVisualStyles = false;
                ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(60, 60, 60);
                ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
                DefaultCellStyle.BackColor = Color.FromArgb(205, 205, 205);
                DefaultCellStyle.ForeColor = Color.Black;
                DefaultCellStyle.SelectionBackColor = Color.FromArgb(31, 141, 226);
                BackgroundColor = Color.FromArgb(205, 205, 205);
            }
        }

        /// <summary>
        /// The handler hears clicks on cells while IsAbleSelect is set.
        /// </summary>
        public void AddCellMouseClickEventHandler(DataGridViewCellMouseEventHandler handler)
        {
            m_CellMouseClick += handler;
        }

        public void InsertTextBoxColumn(string strName, int nWidth, bool bReadOnly)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn { Name = strName, HeaderText = strName, Width = nWidth, ReadOnly = bReadOnly };
            column.SortMode = m_bUseColumnHeaderMouseClick ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            Columns.Add(column);
        }

        /// <summary>
        /// Ends the column set-up: the last column takes the width that is left.
        /// </summary>
        public void EndInsertColumn()
        {
            if (Columns.Count > 0)
                Columns[Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Adds a row of values, one per column; a row colour may be given. bShow scrolls the new
        /// row into view.
        /// </summary>
        public void Insert(object[] arrValue, Color? rowColor, bool bShow)
        {
            int nRow = Rows.Add();
            DataGridViewRow row = Rows[nRow];
            for (int i = 0; i < arrValue.Length && i < row.Cells.Count; i++)
            {
                row.Cells[i].Tag = arrValue[i];
                row.Cells[i].Value = (arrValue[i] is DateTime) ? FormatTime((DateTime)arrValue[i]) : Convert.ToString(arrValue[i]);
            }
            if (rowColor.HasValue)
                row.DefaultCellStyle.BackColor = rowColor.Value;
            row.Selected = false;
            if (bShow && IsHandleCreated && Visible)
                FirstDisplayedScrollingRowIndex = nRow;
        }

        /// <summary>
        /// Adds a row of values that carries rowTag (its Tag), e.g. the text it stands for.
        /// </summary>
        public void Insert(object[] arrValue, object rowTag, bool bShow)
        {
            Insert(arrValue, (Color?)null, bShow);
            Rows[Rows.Count - 1].Tag = rowTag;
        }

        private string FormatTime(DateTime time)
        {
            string strDate = (DateFormatType == DATE_FORMAT_TYPE.DAY_MONTH_YEAR) ? "dd-MM-yyyy" : "yyyy-MM-dd";
            string strTime = (TimeFormatType == TIME_FORMAT_TYPE.Theo_12_Hour) ? "hh:mm:ss tt" : "HH:mm:ss";
            return time.ToString(strDate + " " + strTime);
        }

        public void Clear()
        {
            Rows.Clear();
        }

        public DataGridViewRow GetCurrentRow
        {
            get { return CurrentRow ?? GetRowByIndex(-1); }
        }

        /// <summary>
        /// A row outside the list comes back as an empty row that is in no list, with a cell per
        /// column holding nothing.
        /// </summary>
        public DataGridViewRow GetRowByIndex(int nIndex)
        {
            if (nIndex >= 0 && nIndex < Rows.Count)
                return Rows[nIndex];
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(this);
            return row;
        }

        /// <summary>
        /// Selects the row and makes it current; -1 or a row outside the list clears the selection.
        /// </summary>
        public void SelectRow(int nIndex)
        {
            ClearSelection();
            if (nIndex < 0 || nIndex >= Rows.Count)
                return;
            Rows[nIndex].Selected = true;
            CurrentCell = Rows[nIndex].Cells[0];
        }

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            if (IsAbleSelect && m_CellMouseClick != null && e.RowIndex >= 0)
                m_CellMouseClick(this, e);
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (IsAbleSelect)
                base.OnCellMouseDown(e);
        }
    }
}
