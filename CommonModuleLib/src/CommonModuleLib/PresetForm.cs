/*
 * Shows a camera's preset list in a details list view that is always padded to at least 20 rows.
 * OnResponse receives request notifications, and a preset-list notification rebuilds the list from
 * the reported items. Each row's first subitem Name holds the preset index as a string.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Control;
using CommonLib.Channels.Entities;

namespace CommonModuleLib
{
    public partial class PresetForm : Form
    {
        public PresetForm()
        {
            InitializeComponent();

            PresetList.Columns.Add("PRESET", 250, HorizontalAlignment.Center);
            
        }

        /// <summary>
        /// Always returns 0. Only the first element of m_lstData is read, and it is cast to
        /// PtzCtrl.
        /// </summary>
        public int OnResponse(RequestObj ResObj)
        {
            int nRet = 0;

            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.PTZCTRL_LISTPOS_NOTITY:
                    {
                        PtzCtrl PosList = (PtzCtrl)ResObj.m_lstData[0];

                        ADDPresetList(PosList.m_lstItem);
                    }
                    break;
                // The change notification is accepted but leaves the list unchanged.
                case REQ_TYPE.PTZCTRL_LISTPOS_CHANGE_NOTITY:
                    {

                    }
                    break;
            }

            return nRet;
        }

        private void ADDPresetList(List<PtzCtrl.ListItem> Listitem)
        {
            int nCnt = 0;
            ListViewItem item;

            // The list is cleared first, so each notification replaces the rows instead of adding
            // to them.
            PresetList.Items.Clear();

            for (nCnt = 0; nCnt < Listitem.Count; nCnt++)
            {
                item = new ListViewItem(Listitem[nCnt].m_strName);
                item.SubItems[0].Name = Listitem[nCnt].m_nIndex.ToString();
                PresetList.Items.Add(item);
                
            }

            nCnt = Listitem.Count;

            // Placeholder numbers continue from the reported count, not from the reported indices.
            // With 3 presets, gray rows "PRESET 04" to "PRESET 20" follow, named "4" to "20"; with
            // 20 or more, none are added.
            for (nCnt = Listitem.Count; nCnt < 20; nCnt++)
            {
                // Numbers below 10 get a leading zero, so labels stay two digits.
                if (nCnt + 1 < 10)
                {
                    item = new ListViewItem("PRESET 0"+(nCnt+1).ToString());
                    item.SubItems[0].Name = (nCnt + 1).ToString();
                    item.ForeColor = Color.Gray;
                    PresetList.Items.Add(item);
                }
                else if (nCnt + 1 >= 10)
                {
                    item = new ListViewItem("PRESET " + (nCnt + 1).ToString());
                    item.SubItems[0].Name = (nCnt + 1).ToString();
                    item.ForeColor = Color.Gray;
                    PresetList.Items.Add(item);
                }
            }
        }
    }
}
