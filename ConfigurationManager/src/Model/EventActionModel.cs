/*
 * Presents an event-action table configuration to the UI. Most properties cast the inherited
 * baseConfig to EventActionTable and read or write one of its fields, raising a change
 * notification under their own name after each write. Several properties translate rather than
 * pass through: index properties convert between stored values (composite type, duration, return
 * time) and zero-based list positions, and Level and ReturnTime turn stored codes into display
 * text. Properties backed by the same field announce only their own names, so a view bound to one
 * is not told about writes through the other.
 */
using CommonLib;
using CommonLib.Channels;
using System;
using System.Collections.Generic;

namespace ConfigurationManager.Model
{
    public class EventActionModel : UnitModel
    {
        /// <summary>
        /// View-only flag held in the model rather than in the config object, so it starts false
        /// for every new instance.
        /// </summary>
        bool enabledPopupMsg = false;
        public EventActionModel(BaseConfig baseConfig) :
            base(baseConfig)
        {
            
        }


        #region Common
        /// <summary>
        /// Both lists are the config's own references; editing their contents raises nothing, only
        /// assigning a new list does.
        /// </summary>
        public List<EventActionTable.BaseEvent> LstEvent
        {
            get
            {
                return ((EventActionTable)baseConfig).m_lstEvent;
            }
            set
            {
                ((EventActionTable)baseConfig).m_lstEvent = value;
                RaisePropertyChanged("LstEvent");
            }
        }

        public List<EventActionTable.BaseAction> LstAction
        {
            get
            {
                return ((EventActionTable)baseConfig).m_lstAction;
            }
            set
            {
                ((EventActionTable)baseConfig).m_lstAction = value;
                RaisePropertyChanged("LstAction");
            }
        }

        public bool Sound
        {
            get
            {
                return ((EventActionTable)baseConfig).m_bSound;
            }
            set
            {
                ((EventActionTable)baseConfig).m_bSound = value;
                RaisePropertyChanged("Sound");
            }
        }

        #region CompositeEvent

        public COMPOSITE_EVENT_TYPE CompositeEventType
        {
            get
            {
                return ((EventActionTable)baseConfig).m_nCompositeEventType;
            }
            set
            {

                RaisePropertyChanged("CompositeEventType");
            }
        }

        /// <summary>
        /// Maps the composite type to a list position: AND is 0 and OR is 1. Any other enum value
        /// reads as 0, and any index other than 1 is stored as AND, so an out-of-range index such
        /// as 5 selects AND.
        /// </summary>
        public uint CompositeEventTypeIndex
        {
            get
            {
                uint ret = 0; 
                switch (((EventActionTable)baseConfig).m_nCompositeEventType) 
                {
                    case COMPOSITE_EVENT_TYPE.AND :
                        ret = 0;
                        break;
                    case COMPOSITE_EVENT_TYPE.OR :
                        ret = 1;
                        break;
                }
                return ret; 
            }
            set
            {
                COMPOSITE_EVENT_TYPE nCompositeEventType = COMPOSITE_EVENT_TYPE.AND ;
                switch (value)
                {
                    case 0:
                        nCompositeEventType = COMPOSITE_EVENT_TYPE.AND;
                        break;
                    case 1:
                        nCompositeEventType = COMPOSITE_EVENT_TYPE.OR;
                        break;
                }

                ((EventActionTable)baseConfig).m_nCompositeEventType = nCompositeEventType;
                RaisePropertyChanged("CompositeEventTypeIndex");
            }
        }
        /// <summary>
        /// Converts the stored duration to its position in the list 1, 5, 10, 15, 20, 25, 30; a
        /// duration not in that list, including 0, reads as position 0.
        /// </summary>
        public uint CompositeEventDurationTimeIndex
        {
            get
            {
                uint ret = 0; 
                switch (((EventActionTable)baseConfig).m_nCompositeEventDurationTime)
                {
                    case 1:
                        ret = 0;
                        break;
                    case 5:
                        ret = 1;
                        break;
                    case 10:
                        ret = 2;
                        break;
                    case 15:
                        ret = 3;
                        break;
                    case 20:
                        ret = 4;
                        break;
                    case 25:
                        ret = 5;
                        break;
                    case 30:
                        ret = 6;
                        break;
                    default:
                        ret = 0;
                        break;
                }
                return ret; 
            }
            set
            {
                uint nCompositeEventDurationTime = 0;
                // Index 0 stands for 1 rather than 0, and indexes 1 to 6 give value * 4 + value,
                // which is value * 5: index 3 stores 15 and index 6 stores 30. Any index from 7 up
                // falls back to 1, which the getter then reads back as index 0.
                if (value == 0) nCompositeEventDurationTime = 1;
                else if (value > 0 && value < 7) nCompositeEventDurationTime = (value * 4) + value;
                else nCompositeEventDurationTime = 1;// by default

                ((EventActionTable)baseConfig).m_nCompositeEventDurationTime = nCompositeEventDurationTime;
                RaisePropertyChanged("CompositeEventDurationTimeIndex");
            }
        }
        /// <summary>
        /// Raw access to the same field as CompositeEventDurationTimeIndex; a value written here
        /// that is not one of 1, 5, 10, 15, 20, 25 or 30 shows as index 0 there.
        /// </summary>
        public uint CompositeEventDurationTime
        { 
            get
            {
                return ((EventActionTable)baseConfig).m_nCompositeEventDurationTime;
            }
            set
            {
                ((EventActionTable)baseConfig).m_nCompositeEventDurationTime = value;
                RaisePropertyChanged("CompositeEventDurationTime");
            }
        }
        #endregion

        /// <summary>
        /// Email and PopupMsg are plain on/off flags on the table; PopupMsg is independent of
        /// EnabledPopupMsg, which exists only in the model.
        /// </summary>
        public bool Email
        {
            get
            {
                return ((EventActionTable)baseConfig).m_bEmail;
            }
            set
            {
                ((EventActionTable)baseConfig).m_bEmail = value;
                RaisePropertyChanged("Email");
            }
        }

        public bool PopupMsg
        {
            get
            {
                return ((EventActionTable)baseConfig).m_bPopupMsg;
            }
            set
            {
                ((EventActionTable)baseConfig).m_bPopupMsg = value;
                RaisePropertyChanged("PopupMsg");
            }
        }

        /// <summary>
        /// Setting this raises only EnabledPopupMsg and touches neither PopupMsg nor the config.
        /// </summary>
        public bool EnabledPopupMsg
        {
            get
            {
                return enabledPopupMsg;
            }
            set
            {
                enabledPopupMsg = value;
                RaisePropertyChanged("EnabledPopupMsg");
            }
        }

        /// <summary>
        /// IsCheckedEnabled and IsUnCheckedEnabled are opposite views of m_bEnable. Each setter
        /// writes only when given true, so a false arriving at either one never changes the field;
        /// setting IsUnCheckedEnabled to true stores false. Only the setter's own name is raised,
        /// not its partner's.
        /// </summary>
        public bool IsCheckedEnabled
        {
            get
            {
                return ((EventActionTable)baseConfig).m_bEnable;
            }
            set
            {
                if (value)
                {
                    ((EventActionTable)baseConfig).m_bEnable = value;
                    RaisePropertyChanged("IsCheckedEnabled");
                }
            }
        }
        public bool IsUnCheckedEnabled
        {
            get
            {
                return !((EventActionTable)baseConfig).m_bEnable;
            }
            set
            {
                if (value)
                {
                    ((EventActionTable)baseConfig).m_bEnable = !value;
                    RaisePropertyChanged("IsUnCheckedEnabled");
                }
            }
        }

        public Guid ScheduleGuID
        {
            get
            {
                return ((EventActionTable)baseConfig).m_nScheduleGuid;
            }
            set
            {
                ((EventActionTable)baseConfig).m_nScheduleGuid = value;
                RaisePropertyChanged("ScheduleGuID");
            }
        }

        /// <summary>
        /// The selected position is stored as the level code itself, so index and code are the same
        /// number; Level reads it back as text.
        /// </summary>
        public uint LevelSelIdx
        {
            get
            {
                return ((EventActionTable)baseConfig).m_nLevel;
            }
            set
            {
                ((EventActionTable)baseConfig).m_nLevel = value;
                RaisePropertyChanged("LevelSelIdx");
            }
        }

        /// <summary>
        /// Read-only English label for m_nLevel that does not go through Language; codes outside 0
        /// to 3 read as the default label, and no notification is raised for it when LevelSelIdx
        /// changes.
        /// </summary>
        public string Level
        {
            get
            {
                string strLevel = "";
                switch(((EventActionTable)baseConfig).m_nLevel)
                {
                    case 0 :
                        strLevel = "Very high";
                        break;
                    case 1 :
                        strLevel = "High";
                        break;
                    case 2:
                        strLevel = "Normal (Default)";
                        break;
                    case 3 :
                        strLevel = "Low"; 
                        break;
                    default :
                        strLevel = "Normal (Default)";
                        break;
                   
                }
                return strLevel;
            }
        }

        /// <summary>
        /// Treats m_nReturnTime as seconds and gives its position in the list 0, 10, 20, 30, 40,
        /// 50, 60, 120, 180, 240, 300; any other stored value reads as position 0.
        /// </summary>
        public uint ReturnTimeSelIdx
        {
            get
            {
              uint returnTimeSelIdx = 0;
              switch (((EventActionTable)baseConfig).m_nReturnTime)
              {
                  case 0:
                      returnTimeSelIdx = 0;
                      break;
                  case 10:
                      returnTimeSelIdx = 1;
                      break;
                  case 20:
                      returnTimeSelIdx = 2;
                      break;
                  case 30:
                      returnTimeSelIdx = 3;
                      break;
                  case 40:
                      returnTimeSelIdx = 4;
                      break;
                  case 50:
                      returnTimeSelIdx = 5;
                      break;
                  case 60:
                      returnTimeSelIdx = 6;
                      break;
                  case 120:
                      returnTimeSelIdx = 7;
                      break;
                  case 180:
                      returnTimeSelIdx = 8;
                      break;
                  case 240:
                      returnTimeSelIdx = 9;
                      break;
                  case 300:
                      returnTimeSelIdx = 10;
                      break;
                  default :
                      returnTimeSelIdx = 0;
                      break;
              }
              return returnTimeSelIdx;
            }
            set
            {
                uint returnTime = 0;
                        
                // Indexes 0 to 6 are ten-second steps (index 4 gives 40), indexes 7 to 10 are
                // whole minutes from 2 upward via 60 + (value - 6) * 60 (index 8 gives 180), and
                // anything above 10 stores 0, the same as index 0.
                if (value <= 6)
                    returnTime = value * 10; 
                else if (value <= 10)
                    returnTime = 60 + (value - 6) * 60; 
                else returnTime = 0;

                ((EventActionTable)baseConfig).m_nReturnTime = returnTime;
                RaisePropertyChanged("ReturnTimeSelIdx");
            }
        }
        /// <summary>
        /// Looks up text through the Language singleton on every read: 0 maps to IDS_CMS_NOT_USE,
        /// the ten other listed values to their time strings, and any other value to IDS_CMS_OFF,
        /// whereas ReturnTimeSelIdx folds unknown values into index 0. Nothing raises a
        /// notification for this property when the return time changes.
        /// </summary>
        public string ReturnTime
        {
            get
            {
                Language language = Language.GetInstance();
                string retStrTime = "";
                switch (((EventActionTable)baseConfig).m_nReturnTime)
                {
                    case 0:
                        retStrTime = language.GetText("IDS_CMS_NOT_USE");

                        break;
                    case 10:
                        retStrTime = language.GetText("IDS_CMS_10SEC");
                        break;
                    case 20:
                        retStrTime = language.GetText("IDS_CMS_20SEC");
                        break;
                    case 30:
                        retStrTime = language.GetText("IDS_CMS_30SEC");
                        break;
                    case 40:
                        retStrTime = language.GetText("IDS_CMS_40SEC");
                        break;
                    case 50:
                        retStrTime = language.GetText("IDS_CMS_50SEC");
                        break;
                    case 60:
                        retStrTime = language.GetText("IDS_CMS_60SEC");
                        break;
                    case 120:
                        retStrTime = language.GetText("IDS_CMS_2MIN");
                        break;
                    case 180:
                        retStrTime = language.GetText("IDS_CMS_3MIN");
                        break;
                    case 240:
                        retStrTime = language.GetText("IDS_CMS_4MIN");
                        break;
                    case 300:
                        retStrTime = language.GetText("IDS_CMS_5MIN");
                        break;
                    default:
                        retStrTime = language.GetText("IDS_CMS_OFF");
                        break;
                }

                return retStrTime;
            }
        }

        /// <summary>
        /// Path, file name and file index are stored independently, with no check here that they
        /// agree with each other.
        /// </summary>
        public string BroadcastPath
        {
            get
            {
                return ((EventActionTable)baseConfig).m_strBroadcastPath;
            }
            set
            {
                ((EventActionTable)baseConfig).m_strBroadcastPath = value;
                RaisePropertyChanged("BroadcastPath");
            }
        }

        public string BroadcastFileName
        {
            get
            {
                return ((EventActionTable)baseConfig).m_strBroadcastFileName;
            }
            set
            {
                ((EventActionTable)baseConfig).m_strBroadcastFileName = value;
                RaisePropertyChanged("BroadcastFileName");
            }
        }
        public uint BroadcastFileIndex
        {
            get
            {
                return ((EventActionTable)baseConfig).m_nBroadcastFileIndex;
            }
            set
            {
                ((EventActionTable)baseConfig).m_nBroadcastFileIndex = value;
                RaisePropertyChanged("BroadcastFileIndex");
            }
        }
        #endregion
    }
}
