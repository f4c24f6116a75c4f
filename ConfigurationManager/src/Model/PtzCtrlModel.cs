using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Control;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A camera's PTZ reply (Control), for the request nSubCommand, and its presets as rows of the
    /// preset list.
    /// </summary>
    public class PtzCtrlModel
    {
        /// <summary>
        /// One preset: its number, name and absolute position. The home position is the entry 0
        /// named "HomePosition" that the preset page puts ahead of the device's presets.
        /// </summary>
        public class ListItemModel
        {
            public uint Index { get; set; }
            public string Name { get; set; }
            public float PanF { get; set; }
            public float TiltF { get; set; }
            public float ZoomF { get; set; }
            public bool IsHomePosition { get; set; }
        }

        public PtzCtrlModel(PtzCtrl ptzCtrl, SUB_REQ_TYPE nSubCommand)
        {
            Control = ptzCtrl;
            LstItemModel = ptzCtrl.m_lstItem.Select(i => new ListItemModel
            {
                Index = i.m_nIndex,
                Name = i.m_strName,
                PanF = i.m_fPan,
                TiltF = i.m_fTilt,
                ZoomF = i.m_fZoom,
                IsHomePosition = i.m_nIndex == 0 && i.m_strName == "HomePosition",
            }).ToList();
        }

        public PtzCtrl Control { get; private set; }
        public List<ListItemModel> LstItemModel { get; private set; }
    }
}
