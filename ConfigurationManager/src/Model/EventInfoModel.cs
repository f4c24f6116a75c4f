using System.Collections.ObjectModel;
using CommonLib;
using ConfigurationManager.Infrastructure;
using DrawingColor = System.Drawing.Color;
using MediaColor = System.Windows.Media.Color;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A row of the event tree: an event of the event table (EventInfo), or a group heading with
    /// no event of its own.
    /// </summary>
    public class EventInfoModel : ObservableObject
    {
        private readonly CommonLib.Control.EventInfo m_EventInfo;
        private string m_strEventName = string.Empty;
        private string m_strEventDescription = string.Empty;
        private int m_nEventCode;
        private LOG_TYPE m_nLogType;
        private UNIT_TYPE m_nUnitType;
        private bool m_bEventAction;

        public EventInfoModel()
        {
            Children = new ObservableCollection<EventInfoModel>();
        }

        public EventInfoModel(CommonLib.Control.EventInfo eventInfo)
            : this()
        {
            m_EventInfo = eventInfo;
            m_strEventName = eventInfo.m_strName;
            m_strEventDescription = eventInfo.m_strDescription;
            m_nEventCode = (int)eventInfo.m_nLogType;
            m_nLogType = eventInfo.m_nLogType;
            m_nUnitType = eventInfo.m_nUnitType;
            m_bEventAction = eventInfo.m_bEventAction;
        }

        public ObservableCollection<EventInfoModel> Children { get; private set; }

        /// <summary>
        /// The row's own id; an event made from the row may take it as its key.
        /// </summary>
        public System.Guid EventID { get; } = System.Guid.NewGuid();

        public CommonLib.Control.EventInfo EventInfo
        {
            get { return m_EventInfo; }
        }

        public string EventName
        {
            get { return m_strEventName; }
            set { m_strEventName = value; RaisePropertyChanged("EventName"); }
        }

        public string EventDescription
        {
            get { return m_strEventDescription; }
            set { m_strEventDescription = value; RaisePropertyChanged("EventDescription"); }
        }

        public int EventCode
        {
            get { return m_nEventCode; }
            set { m_nEventCode = value; RaisePropertyChanged("EventCode"); }
        }

        public LOG_TYPE LogType
        {
            get { return m_nLogType; }
            set { m_nLogType = value; RaisePropertyChanged("LogType"); }
        }

        public UNIT_TYPE UnitType
        {
            get { return m_nUnitType; }
            set { m_nUnitType = value; RaisePropertyChanged("UnitType"); }
        }

        /// <summary>
        /// Checked: the event runs its actions (or, for federation, is shared).
        /// </summary>
        public bool BEventAction
        {
            get { return m_bEventAction; }
            set { m_bEventAction = value; RaisePropertyChanged("BEventAction"); }
        }

        public bool BExternal
        {
            get { return m_EventInfo != null && m_EventInfo.m_bExternal; }
        }

        public string EventKey
        {
            get { return m_EventInfo == null ? string.Empty : m_EventInfo.m_strExtKey; }
            set { m_EventInfo.m_strExtKey = value; RaisePropertyChanged("EventKey"); }
        }

        public EVENT_USE_TYPE UseType
        {
            get { return m_EventInfo == null ? EVENT_USE_TYPE.USE : m_EventInfo.m_nUseType; }
            set { m_EventInfo.m_nUseType = value; RaisePropertyChanged("UseType"); }
        }

        public int EventPriorityIndex
        {
            get { return m_EventInfo == null ? 0 : m_EventInfo.m_nPriority; }
            set { m_EventInfo.m_nPriority = value; RaisePropertyChanged("EventPriorityIndex"); }
        }

        public DrawingColor EventDrawColor
        {
            get { return m_EventInfo == null ? DrawingColor.White : m_EventInfo.m_Color; }
        }

        /// <summary>
        /// The event's colour as WPF shows it; setting it sets the event's colour.
        /// </summary>
        public MediaColor EventMediaColor
        {
            get { DrawingColor c = EventDrawColor; return MediaColor.FromArgb(c.A, c.R, c.G, c.B); }
            set
            {
                if (m_EventInfo == null)
                    return;
                m_EventInfo.m_Color = DrawingColor.FromArgb(value.A, value.R, value.G, value.B);
                RaisePropertyChanged("EventMediaColor");
            }
        }

        /// <summary>
        /// The editing controls show, and the description may be edited, for events only, not for
        /// group headings.
        /// </summary>
        public bool IsVisibleControl
        {
            get { return m_EventInfo != null; }
        }

        public bool IsEditableControlDescription
        {
            get { return m_EventInfo != null; }
        }
    }
}
