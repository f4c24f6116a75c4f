/*
 * Handles deletion, alarm, recording, video-loss and event-table events for the system manager.
 * Each handler first updates the data center's cached channels, configs or event table, then
 * forwards the event through OnEventEx, with or without an explicit list of target managers.
 * Deletions cascade: a deleted unit's sub-channels are removed with it. Follow-up requests also go
 * to the VMS, schedule or control paths so those parts drop their own state. InsertLog builds an
 * audit Log from a request and sends it to the command manager as an ACCESS_IMPORT_LOG request.
 * Two read-only properties expose the auto-lock settings.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using LogLib;
using CabLib;
using Microsoft.Win32;
using System.Windows.Forms;

namespace DllSystemMan
{
    public partial class SystemMan : BaseFormMan
    {
        public event Dele_Close Fire_Close = null;
        public event Dele_CreateViewMan Fire_CreateViewMan = null;
        public event Dele_updateMousetick Fire_UpdateMouseTick = null;

        private delegate void del_LicenseMessageBoxEx(string strTitle, string strMessage);
        private delegate void del_MessageBoxEx(string strTitle, string strMessage);
        private delegate int del_Req_LogOut(RequestObj ReqObj);
        private delegate int del_Req_UIlock(RequestObj ReqObj);

        /// <summary>
        /// Removes the deleted objects from the data center, then forwards the event. Two switches
        /// run in order. The first handles sub-commands that need no channel lookup and returns.
        /// Every other sub-command must name a known channel by m_Uuid, or NOT_FOUND_AGENT is
        /// returned and nothing is forwarded.
        /// </summary>
        private int Evt_DeleteObject(EventObj EvtObj)
        {
            switch (EvtObj.m_nSubCommand)
            {
                case SUB_EVENT_TYPE.UNIT_CONNECTION:
                case SUB_EVENT_TYPE.DOOR_INFO:
                    {
                        // When the event carries no data, the config named by m_Uuid is loaded so
                        // that it still gets deleted and listeners receive the object.
                        if (EvtObj.m_lstData.Count == 0)
                        {
                            BaseConfig config = m_DataCenter.GetConfig(EvtObj.m_Uuid);
                            if (config != null)
                                EvtObj.m_lstData.Add(config);
                        }
                        // Each item is deleted from the store matching its type. Items that are
                        // neither configs nor units stay in the list but are not deleted.
                        foreach (var data in EvtObj.m_lstData)
                        {
                            if (data is BaseConfig)
                                m_DataCenter.DeleteConfig(data.Uuid);
                            else if (data is BaseUnit)
                                m_DataCenter.DeleteChannel(data.Uuid);
                        }
                        return OnEventEx(EvtObj);
                    }
                case SUB_EVENT_TYPE.SERVER_BACKUP_INFO:
                case SUB_EVENT_TYPE.SERVER_BACKUP_FILE_INFO:
                    {
                        // The UI is notified first. The event's own data list, the same list
                        // object rather than a copy, is then requested from the VMS manager. The
                        // return value reflects only the UI notification; the RequestEx result is
                        // discarded.
                        int nRet = OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.UI_INPUT });

                        RequestObj ReqObj = new RequestObj(REQ_TYPE.UNIT, SUB_REQ_TYPE.SERVER_BACKUP_FILE_INFO);
                        ReqObj.m_nSeqID = CommUtil.GetNextSeqID();
                        ReqObj.m_lstData = EvtObj.m_lstData;
                        RequestEx(ref ReqObj, MAN_TYPE.VMS_MAN);

                        return nRet;
                    }
                case SUB_EVENT_TYPE.SCREEN_INFO:
                case SUB_EVENT_TYPE.DEVICE_STATUS:
                case SUB_EVENT_TYPE.DOOR_OPENED:
                case SUB_EVENT_TYPE.DOOR_CLOSED:
                case SUB_EVENT_TYPE.DOOR_LOCKED:
                    {
                        // These sub-commands change no stored data and only reach the UI.
                        return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.UI_INPUT });
                    }
                default:
                    break;
            }

            // From here on the channel must exist, because the follow-up requests below carry it
            // as their data.
            BaseUnit channel = m_DataCenter.GetChannel(EvtObj.m_Uuid);
            if (channel == null)
                return EC_ERROR.NOT_FOUND_AGENT;

            List<BaseUnit> lstChannel = new List<BaseUnit>();

            switch (EvtObj.m_nSubCommand)
            {
                case SUB_EVENT_TYPE.UNIT_STATUS:    // VMS 모니터링 대상 삭제
                    {
                        // The VMS manager receives the channel before the channel and its
                        // sub-channels are collected for deletion.
                        var ReqObj = new RequestObj(REQ_TYPE.UNIT, SUB_REQ_TYPE.UNIT_STATUS);
                        ReqObj.m_nSeqID = GetNextSeqID();
                        ReqObj.m_lstData.Add(channel);
                        RequestEx(ref ReqObj, MAN_TYPE.VMS_MAN);

                        lstChannel = m_DataCenter.GetChannelWithSubChannels(EvtObj.m_Uuid);
                        break;
                    }
                case SUB_EVENT_TYPE.UNIT_INFO:       // 서버 스케쥴 삭제
                    {
                        var ReqObj = new RequestObj(REQ_TYPE.UNIT, SUB_REQ_TYPE.BACKUP_INFO);
                        ReqObj.m_nSeqID = GetNextSeqID();
                        ReqObj.m_lstData.Add(channel);
                        RequestEx(ref ReqObj, MAN_TYPE.SCHEDULE_MAN);

                        lstChannel = m_DataCenter.GetChannelWithSubChannels(EvtObj.m_Uuid);
                        break;
                    }
                case SUB_EVENT_TYPE.UNIT_GROUP:
                    {
                        // Only items whose exact type is Recorder count; GetType excludes
                        // subclasses. When there are none, the channel named by m_Uuid is used
                        // instead.
                        var LstData = EvtObj.m_lstData.FindAll(delegate(BaseObj obj) { return obj.GetType() == typeof(Recorder); });
                        if (LstData.Count == 0)
                        {
                            BaseUnit unit = m_DataCenter.GetChannel(EvtObj.m_Uuid);
                            if (unit != null)
                                LstData.Add(unit);
                        }
                        foreach (var data in LstData)
                        {
                            BaseUnit unit = data as BaseUnit;
                            // Each recorder is re-read from the data center, so the cached object
                            // is what gets deleted and reported. An unknown uuid is skipped.
                            var unitSrc = m_DataCenter.GetChannel(unit.Uuid);
                            if (unitSrc != null)
                            {
                                var AuthData = m_AuthStatus.GetAuthAgent(unitSrc.Uuid);
                                // A recorder on which authority is held gets a SEARCH_AUTHORITY
                                // control request, followed by a 10 ms pause before the loop
                                // continues.
                                if (AuthData != null && AuthData.Authority > 0)
                                {
                                    RequestObj ReqAuth = new RequestObj(REQ_TYPE.CONTROL, SUB_REQ_TYPE.SEARCH_AUTHORITY);
                                    var SearchAuth = new SearchAuthority();
                                    SearchAuth.Uuid = unitSrc.Uuid;
                                    SearchAuth.ParentUuid = unitSrc.ParentUuid;
                                    ReqAuth.m_lstData.Add(SearchAuth);
                                    Req_SearchAuthority(ref ReqAuth);
                                    Thread.Sleep(10);
                                }

                                // The recorder is added before its sub-channels, which
                                // GetSubChannels fills in through the same list.
                                lstChannel.Add(unitSrc);
                                m_DataCenter.GetSubChannels(unitSrc.Uuid, ref lstChannel);

                                {
                                    // One UNIT_GROUP config request is sent to the schedule
                                    // manager for each recorder found.
                                    RequestObj Req = new RequestObj(REQ_TYPE.CONFIG, SUB_REQ_TYPE.UNIT_GROUP);
                                    Req.m_nSeqID = GetNextSeqID();
                                    Req.m_lstData.Add(unitSrc);
                                    RequestEx(ref Req, MAN_TYPE.SCHEDULE_MAN);
                                }
                            }
                        }
                        break;
                    }
                case SUB_EVENT_TYPE.CAMERA_INFO:
                case SUB_EVENT_TYPE.UNIT_PLAYBACK:
                    {
                        // Starts with the named channel and its sub-channels, then appends the
                        // other listed units that exist, skipping the named channel itself.
                        // Example: m_Uuid=A with sub-channel A1 and data [A, B] yields A, A1 and
                        // B.
                        lstChannel = m_DataCenter.GetChannelWithSubChannels(EvtObj.m_Uuid);
                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                        {
                            BaseUnit Unit = m_DataCenter.GetChannel(EvtObj.m_lstData[i].Uuid);
                            if (Unit != null && Unit.Uuid != EvtObj.m_Uuid)
                                lstChannel.Add(Unit);
                        }
                        break;
                    }
                default:
                    lstChannel = m_DataCenter.GetChannelWithSubChannels(EvtObj.m_Uuid);
                    break;
            }

            // The event's data is replaced by the removed channels, so listeners receive exactly
            // the objects deleted from the data center.
            EvtObj.m_lstData.Clear();
            foreach (var item in lstChannel)
            {
                m_DataCenter.DeleteChannel(item.Uuid);
                EvtObj.m_lstData.Add(item);
            }

            return OnEventEx(EvtObj);
        }

        /// <summary>
        /// Changes no local state; it only forwards the event to the listed managers.
        /// </summary>
        private int Evt_AlarmOut(EventObj EvtObj)
        {
            return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.UI_INPUT, MAN_TYPE.EVENT_MAN, MAN_TYPE.CONFIG_MAN, MAN_TYPE.VIDEO_MAN, MAN_TYPE.PLAYBACK_MAN });
        }

        /// <summary>
        /// Sets IsRecording on RECORD_STARTED and clears it for any other command before notifying.
        /// An unknown channel returns NOT_FOUND_AGENT without forwarding.
        /// </summary>
        private int Evt_DeviceRecord(EventObj EvtObj)
        {
            BaseUnit unit = m_DataCenter.GetChannel(EvtObj.m_Uuid);
            if (unit == null)
                return EC_ERROR.NOT_FOUND_AGENT;

            if (EvtObj.m_nCommand == EVENT_TYPE.RECORD_STARTED)
                unit.Status |= ENTITY_STATUS.IsRecording;
            else
                unit.Status = unit.Status & (~ENTITY_STATUS.IsRecording);

            return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.UI_INPUT, MAN_TYPE.EVENT_MAN, MAN_TYPE.RECORD_MAN, MAN_TYPE.CONFIG_MAN, MAN_TYPE.VIDEO_MAN });
        }

        /// <summary>
        /// VIDEO_LOSS sets VideoLose, VIDEO_RECOVER clears it, and any other command leaves the
        /// status as it was. The channel must exist or NOT_FOUND_AGENT is returned.
        /// </summary>
        private int Evt_VideoLoss(EventObj EvtObj)
        {
            BaseUnit Channel = m_DataCenter.GetChannel(EvtObj.m_Uuid);
            if (Channel == null)
                return EC_ERROR.NOT_FOUND_AGENT;

            if (EvtObj.m_nCommand == EVENT_TYPE.VIDEO_LOSS)
                Channel.Status |= ENTITY_STATUS.VideoLose;
            else if (EvtObj.m_nCommand == EVENT_TYPE.VIDEO_RECOVER)
                Channel.Status = Channel.Status & (~ENTITY_STATUS.VideoLose); 

            // When m_nParam is FAIL_SESSION_STOP_EVENT, only the UI and the VMS manager are
            // notified. Otherwise the event, config and playback managers are notified as well.
            if (EvtObj.m_nParam == EC_ERROR.FAIL_SESSION_STOP_EVENT)
                return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.UI_INPUT, MAN_TYPE.VMS_MAN });
            else
                return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.UI_INPUT, MAN_TYPE.EVENT_MAN, MAN_TYPE.CONFIG_MAN, MAN_TYPE.VMS_MAN, MAN_TYPE.PLAYBACK_MAN });        
        }

        /// <summary>
        /// Merges the EventTable carried as the first data item into the data center's table. A
        /// missing or wrongly typed first item returns INVALID_DATA_TYPE before anything changes.
        /// </summary>
        private int Evt_EventTable(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0 || EvtObj.m_lstData[0].GetType() != typeof(EventTable))
                return EC_ERROR.INVALID_DATA_TYPE;
            var Sour = (EventTable)EvtObj.m_lstData[0];
            var Dest = m_DataCenter.EvtTable;

            if (EvtObj.m_nCommand == EVENT_TYPE.EVENT_INFO)
            {
                // EVENT_INFO upserts: log types already present are updated, and new ones are
                // added. Every incoming entry is marked as having a non-default description.
                foreach (var item in Sour.GetList())
                {
                    item.m_bDefaultDescription = false;
                    if (Dest.Get(item.m_nLogType) != null)
                        Dest.Update(item.m_nLogType, item.m_nUseType, item.m_nPriority, item.m_Color, item.m_strName, item.m_strDescription, item.m_bDefaultDescription, item.m_strExtKey);
                    else
                        Dest.Add(item.m_nLogType, item.m_nUnitType, item.m_nUseType, item.m_nPriority, item.m_Color, item.m_strName, item.m_strDescription, false, item.m_strExtKey, item.m_bEventAction, item.m_bExternal, item.m_bDisplay);
                }
            }
            else if (EvtObj.m_nCommand == EVENT_TYPE.EVENT_INFO_CHANGE)
            {
                foreach (var item in Sour.GetList())
                {
                    // EVENT_INFO_CHANGE touches only log types already in the table; unknown ones
                    // are ignored.
                    EventInfo temp = null;
                    if ((temp = Dest.Get(item.m_nLogType)) != null)
                    {
                        // External entries overwrite both the name and the description as given.
                        if (item.m_bExternal == true)
                        {
                            item.m_bDefaultDescription = false;
                            Dest.Update(item.m_nLogType, item.m_nUseType, item.m_nPriority, item.m_Color, item.m_strName, item.m_strDescription, false, item.m_strExtKey);
                        }
                        else
                        {
                            // Built-in entries keep their stored name. An empty description
                            // switches them to the table's default. Example: description "" gives
                            // m_bDefaultDescription true and the text from
                            // GetDefaultEventDescription; "Gate" gives false and stores "Gate".
                            item.m_bDefaultDescription = item.m_strDescription.Length > 0 ? false : true;
                            Dest.Update(item.m_nLogType, item.m_nUseType, item.m_nPriority, item.m_Color, temp.m_strName, item.m_bDefaultDescription ? Dest.GetDefaultEventDescription(item.m_nLogType) : item.m_strDescription, item.m_bDefaultDescription, item.m_strExtKey);
                        }
                    }
                }
            }
            else if (EvtObj.m_nCommand == EVENT_TYPE.EVENT_INFO_DELETE)
            {
                foreach (var item in Sour.GetList())
                    Dest.Delete(item.m_nLogType);
            }

            // Forwarded even when the command is none of the three, in which case the table is
            // unchanged.
            return OnEventEx(EvtObj);
        }

        /// <summary>
        /// Maps the request command to a log type, subject uuid and name, fills a Log and sends it
        /// to the command manager. Media requests must carry a MediaReq with a PLAYMEDIA stream as
        /// their first item, or INVALID_REQUEST is returned. Unlisted commands also return
        /// INVALID_REQUEST.
        /// </summary>
        private int InsertLog(RequestObj ReqObj)
        {
            Log LogItem = new Log();
            LOG_TYPE LogType = 0;
            Guid LogUuid = Guid.Empty;
            Guid LogParentUuid = Guid.Empty;
            string strName = "";
            string strDesc = "";

            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.MEDIA_SAVE:
                    {
                        MediaReq Media = (MediaReq)ReqObj.m_lstData[0];
                        if (Media.m_nStreamType != STREAM_TYPE.PLAYMEDIA)
                            return EC_ERROR.INVALID_REQUEST;

                        LogType = LOG_TYPE.MEDIA_SAVE;
                        LogUuid = Media.Uuid;
                        // The parent comes from the cached channel. If the channel is unknown, the
                        // parent stays Guid.Empty.
                        var unit = m_DataCenter.GetChannel(LogUuid);
                        if (unit != null)
                            LogParentUuid = unit.ParentUuid;

                        strName = "DEVICE";
                        break;
                    }
                case REQ_TYPE.DATA_EXPORT_INSERT:
                    {
                        MediaReq Media = (MediaReq)ReqObj.m_lstData[0];
                        if (Media.m_nStreamType != STREAM_TYPE.PLAYMEDIA)
                            return EC_ERROR.INVALID_REQUEST;

                        LogType = LOG_TYPE.DATA_EXPORT;
                        LogUuid = Media.Uuid;
                        var unit = m_DataCenter.GetChannel(LogUuid);
                        if (unit != null)
                            LogParentUuid = unit.ParentUuid;

                        strName = "DEVICE";
                        break;
                    }
                case REQ_TYPE.EXPORTPACK_EXPORT:
                    {
                        // Export-pack, panic, event-record and system-config entries are logged
                        // against the current user under the name SYSTEM.
                        LogType = LOG_TYPE.EXPORTPACK_EXPORT;
                        LogUuid = m_DataCenter.UserUuid;
                        strName = "SYSTEM";
                        break;
                    }
                case REQ_TYPE.EXPORTPACK_DELETE:
                    {
                        LogType = LOG_TYPE.EXPORTPACK_DELETE;
                        LogUuid = m_DataCenter.UserUuid;
                        strName = "SYSTEM";
                        break;
                    }
                case REQ_TYPE.PANIC_RECORD:
                    {
                        LogType = LOG_TYPE.PANIC_RECORD;
                        LogUuid = m_DataCenter.UserUuid;
                        strName = "SYSTEM";
                        break;
                    }
                case REQ_TYPE.EVENT_RECORD:
                    {
                        LogType = LOG_TYPE.EVENT_RECORD;
                        LogUuid = m_DataCenter.UserUuid;
                        strName = "SYSTEM";
                        break;
                    }
                case REQ_TYPE.SYSTEM_CONFIG:
                    {
                        LogType = LOG_TYPE.EVENT_RECOVER;
                        LogUuid = m_DataCenter.UserUuid;
                        strName = "SYSTEM";
                        break;
                    }
                case REQ_TYPE.ACCESS_IMPORT_LOG:
                    {
                        // A Log already built by the caller is sent on directly, skipping the
                        // common field filling below.
                        LogItem = (Log)ReqObj.m_lstData[0];

                        RequestObj Req = new RequestObj(REQ_TYPE.ACCESS_IMPORT_LOG);
                        Req.m_nSeqID = GetNextSeqID();
                        Req.m_lstData.Add(LogItem);

                        return RequestEx(ref Req, MAN_TYPE.COMMAND_MAN);
                    }
                // EXPORTPACK_INSERT keeps every local at its initial value, so the log gets type
                // 0, empty uuids and an empty name.
                case REQ_TYPE.EXPORTPACK_INSERT:
                    break;
                default:
                    return EC_ERROR.INVALID_REQUEST;
            }

            LogItem.m_nType = LogType;
            LogItem.Uuid = LogUuid;
            LogItem.ParentUuid = LogParentUuid;
            // The log carries the request's result code along with the type and subject set above.
            LogItem.m_nResCode = ReqObj.m_nResCode;
            LogItem.m_strName = strName;
            // The user's display name comes from the User config; it is empty if that config is
            // absent.
            var Channel = m_DataCenter.GetConfig(m_DataCenter.UserUuid) as User;
            LogItem.m_strUser = Channel != null ? Channel.Name : "";
            LogItem.m_strDescription = strDesc;

            // Logs built here use the same ACCESS_IMPORT_LOG request as the pass-through case,
            // each with its own sequence ID.
            RequestObj InsertReq = new RequestObj(REQ_TYPE.ACCESS_IMPORT_LOG);
            InsertReq.m_nSeqID = GetNextSeqID();
            InsertReq.m_lstData.Add(LogItem);

            return RequestEx(ref InsertReq, MAN_TYPE.COMMAND_MAN);
        }

        /// <summary>
        /// Both auto-lock properties return 0 while the data center or its system info is not
        /// available.
        /// </summary>
        public int nAutoLock
        {get { if (m_DataCenter != null && m_DataCenter.SysInfo != null) return m_DataCenter.SysInfo.m_nAutoLock; else return 0; }}

        public int nAutoLockType
        { get { if (m_DataCenter != null && m_DataCenter.SysInfo != null) return m_DataCenter.SysInfo.m_nAutoLockType; else return 0; } }
    }
}
