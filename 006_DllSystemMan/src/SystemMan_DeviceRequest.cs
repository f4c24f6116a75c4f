/*
 * Handles the system manager's request, response and event steps for adding, deleting and
 * disconnecting devices and configs, and for start/stop recording results. Each Req_ method checks
 * the request's data list and either answers at once through OnResponseEx with a result code, or
 * forwards the request with RequestEx to a manager chosen by command and sub-command. Local state
 * is kept in m_DataCenter (channels, configs, site and layout tables), m_MedProvider (media agents
 * and media status) and m_AuthStatus (auth agents). The matching Res_ methods run when the manager
 * replies: they update those tables, answer the caller, and pass a request or event on with
 * NotifyRequestWithoutOwner or NotifyEventWithoutOwner. Req_AddObject and Req_DeleteObject route
 * recorder and camera work to the connect and disconnect handlers, and the response side mirrors
 * that routing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CabLib;

using CommonLib;
using CommonLib.IManager;

using CommonLib.Control;
using CommonLib.Channels;
using UNIT_BASE = CommonLib.ENTITY_STATUS;

namespace DllSystemMan
{
    partial class SystemMan : BaseFormMan
    {
        /// <summary>
        /// Removes local state for the units being disconnected, then forwards the request. An
        /// empty data list returns ARGUMENT_ERROR as a plain return value with no OnResponseEx
        /// call. Any command other than the three handled here returns INVALID_REQUEST.
        /// </summary>
        private int Req_DeviceDisConnect(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return (int)RES_CODE.ARGUMENT_ERROR;
            }

            //카메라장치 disconnect, IO Box 등의  Recorder disconnect
            if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEL_OBJECT)
            {
                //Recorder disconnect
                if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER ||
                    ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_IOBOX)
                {
                    
                    // Only items whose runtime type is exactly Recorder are cleaned up, because
                    // GetType is compared rather than using "is". For each recorder, its
                    // site-table channel, media agents, channel with sub-channels and auth agent
                    // are removed before the request goes on.
                    foreach (BaseObj obj in ReqObj.m_lstData)
                    {
                        if (obj.GetType() != typeof(Recorder))
                        {
                            continue;
                        }

                        Recorder rec = (Recorder)obj;
                        DeleteChannelInSiteTableByRecorder(rec.Uuid);
                        m_MedProvider.DeleteMediaAgentWithDeviceUID(rec.Uuid, false);
                        m_DataCenter.DeleteChannelWithSubChannels(rec.Uuid);

                        m_AuthStatus.DeleteAuthAgent(rec.Uuid);
                    }

                    // A recorder request is forwarded to DEVICE_MAN. An IO box request goes only
                    // to DB_MAN.
                    if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER)
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.DEVICE_MAN);
                    }
                    else
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.DB_MAN);
                    }
                }
                
                //카메라장치 disconnect
                foreach (var data in ReqObj.m_lstData)
                {
                    // Cameras are matched with "is", so subtypes are included. Every camera loses
                    // its media agents, but only extension cameras also lose their channel entries
                    // here.
                    if (data is Camera)
                    {
                        Camera cam = (Camera)data;

                        m_MedProvider.DeleteMediaAgentWithCameraUID(cam.Uuid, false);
                        if (cam.Extension == true)
                        {
                            m_DataCenter.DeleteChannelWithSubChannels(cam.Uuid);
                        }
                    }
                }

                // Any other sub-command reaching this point, such as OBJECT_EPOS from
                // Req_DeleteObject, is forwarded to DB_MAN instead of DEVICE_MAN.
                if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CAMERA)
                {
                    return RequestEx(ref ReqObj, MAN_TYPE.DEVICE_MAN);
                }
                else
                {
                    return RequestEx(ref ReqObj, MAN_TYPE.DB_MAN);
                }
            }
            //중앙관리 시스템 disconnect
            else if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEL_FED_OBJECT)
            {
                // Only the first data item is used, and the cast requires it to be a BaseUnit.
                BaseUnit obj = (BaseUnit)ReqObj.m_lstData[0];
                List<BaseUnit> chlist = null;

                // An empty channel list means the unit is not in the channel table. The request is
                // answered at once with UNAVAILABLE_UNIT and is not forwarded.
                if ((chlist = m_DataCenter.GetChannelWithSubChannels(obj.Uuid)).Count == 0)
                {
                    ReqObj.m_nResCode = RES_CODE.UNAVAILABLE_UNIT;
                    return OnResponseEx(ReqObj);
                }

                //딜리트된 상태는 connect되어있지 않은 상태로 DB에 그대로 유지한다.
                obj.Disable = true;
                m_AuthStatus.DeleteAuthAgent(obj.Uuid);

                // The unit's channels and sub-channels are not deleted. Each one is marked
                // disabled and written back with UpdateChannel, so it stays in the table in a
                // disabled state.
                foreach (BaseUnit ch in chlist)
                {
                    ch.Disable = true;
                    m_DataCenter.UpdateChannel(ch);
                }
                return RequestEx(ref ReqObj, MAN_TYPE.DEVICE_MAN);
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEL_LOG_CONV)
            {
                // No local cleanup is done for this command. Channel state is updated when the
                // response arrives in Res_DeviceDisConnect.
                return RequestEx(ref ReqObj, MAN_TYPE.DEVICE_MAN);
            }

            return (int)RES_CODE.INVALID_REQUEST;
        }

        /// <summary>
        /// Runs on the reply to a disconnect request. It rebuilds the response data where needed,
        /// answers the caller, raises events, then pushes media status for registered cameras and
        /// Epos items.
        /// </summary>
        private int Res_DeviceDisConnect(RequestObj ResObj)
        {
            int nRet = 0;
            //카메라장치 disconnect, IO Box 등의  Recorder disconnect
            if (ResObj.m_nCommand == REQ_TYPE.REQ_DEL_OBJECT)
            {
                // A last manager type other than NONE means the reply came back through a manager.
                // After answering, a new request with the same command, sub-command, parameter and
                // data items is passed to NotifyRequestWithoutOwner with DB_MAN.
                if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                {
                    nRet = OnResponseEx(ResObj);
                    //send to host system and DB for delete recorder
                    var req = new RequestObj(ResObj.m_nCommand, ResObj.m_nSubCommand);
                    req.m_nParam = ResObj.m_nParam;
                    // AddRange copies the item references into the new request's own list. The
                    // item objects themselves are shared with the response.
                    req.m_lstData.AddRange(ResObj.m_lstData);
                    NotifyRequestWithoutOwner(req, ResObj.PeekLastManType(), MAN_TYPE.DB_MAN);
                }
                else
                {
                    nRet = OnResponseEx(ResObj);
                }
                
            }
            //중앙관리 시스템 disconnect
            else if (ResObj.m_nCommand == REQ_TYPE.REQ_DEL_FED_OBJECT)
            {
                // The first item must be a Recorder; the cast throws for any other type.
                Recorder rec = (Recorder)ResObj.m_lstData[0];
                Guid parentGuid = Guid.Empty;

                //Host system event
                if (m_DataCenter.CheckFederatedUnit(rec, ref parentGuid) == true)
                {
                    // For a federated unit, the response data is replaced by every channel and
                    // sub-channel of the recorder. Each is set to CONNFAIL and given the
                    // recorder's Disable flag, and the recorder's auth agent is then removed.
                    List<BaseUnit> chlist = m_DataCenter.GetChannelWithSubChannels(rec.Uuid);

                    ResObj.m_lstData.Clear();
                    foreach (BaseUnit ch in chlist)
                    {
                        ch.Status = ENTITY_STATUS.CONNFAIL;
                        ch.Disable = rec.Disable;
                        ResObj.m_lstData.Add(ch);
                    }

                    m_AuthStatus.DeleteAuthAgent(rec.Uuid);
                } 
                //Site event
                else
                {
                    // For a site unit, only the recorder's own channel is returned. The code
                    // expects GetChannel to find it, since Status and Disable are written without
                    // a null check.
                    BaseUnit ch = m_DataCenter.GetChannel(rec.Uuid);

                    ResObj.m_lstData.Clear();
                    ch.Status = ENTITY_STATUS.CONNFAIL;
                    ch.Disable = rec.Disable;
                    ResObj.m_lstData.Add(ch);
                }

                nRet = OnResponseEx(ResObj);

                //send to operator client for refresh status if required.
                var evt = new EventObj();
                evt.m_Uuid = rec.Uuid;
                // Inside this branch the command is always REQ_DEL_FED_OBJECT, so the nested
                // conditional yields EVT_DEL_FED_OBJECT.
                evt.m_nCommand = (ResObj.m_nCommand == REQ_TYPE.REQ_DEL_OBJECT) ? EVENT_TYPE.EVT_DEL_OBJECT :
                    (ResObj.m_nCommand == REQ_TYPE.REQ_DEL_FED_OBJECT) ? EVENT_TYPE.EVT_DEL_FED_OBJECT : 0;
                // The event carries the same rebuilt channel list that was sent in the response.
                evt.m_lstData.AddRange(ResObj.m_lstData);

                NotifyEventWithoutOwner(evt, ResObj.PeekLastManType(), MAN_TYPE.DEVICE_MAN);
            }
            //카메라, 모니터, 마이크 Disconnect
            else if (ResObj.m_nCommand == REQ_TYPE.REQ_DEL_LOG_CONV)
            {
                // The first item must be a Camera. It is replaced in the response by the matching
                // channel from the table, marked CONNFAIL and given the camera's Disable flag.
                Camera cam = (Camera)ResObj.m_lstData[0];
                BaseUnit ch = m_DataCenter.GetChannel(cam.Uuid);

                ResObj.m_lstData.Clear();
                ch.Status = ENTITY_STATUS.CONNFAIL;
                ch.Disable = cam.Disable;
                ResObj.m_lstData.Add(ch);

                nRet = OnResponseEx(ResObj);

                //send to operator client for refresh status if required.
                var evt = new EventObj(EVENT_TYPE.EVT_DEL_LOG_CONV);
                // After the rebuild, item 0 is the table channel rather than the request's camera.
                // The cast therefore needs that channel to be a Camera.
                evt.m_Uuid = ((Camera)ResObj.m_lstData[0]).Uuid;
                evt.m_lstData.AddRange(ResObj.m_lstData);

                NotifyEventWithoutOwner(evt, ResObj.PeekLastManType(), MAN_TYPE.DEVICE_MAN);
            }

            // Whichever branch ran, only Camera items whose Status has the REGISTRATION bit get
            // their media status changed. For example, a status of REGISTRATION combined with
            // other flags passes the masked compare, while a status without that bit is filtered
            // out.
            var med_list = ResObj.m_lstData.FindAll(data => { return (data is Camera && ((((UNIT_BASE)((Camera)data).Status & UNIT_BASE.REGISTRATION) == UNIT_BASE.REGISTRATION))); });
            m_MedProvider.ChangeMediaStatus(med_list, EVENT_TYPE.EVT_CHANGE_CHANNEL_STATUS);

            // Epos items are filtered by the same REGISTRATION bit test and sent separately.
            var epos_list = ResObj.m_lstData.FindAll(data => { return (data is Epos && ((((UNIT_BASE)((Epos)data).Status & UNIT_BASE.REGISTRATION) == UNIT_BASE.REGISTRATION))); });
            m_MedProvider.ChangeMediaStatus(epos_list, EVENT_TYPE.EVT_CHANGE_CHANNEL_STATUS);

            return nRet;
        }

        /// <summary>
        /// Handles a disconnect event coming from the device side. It turns the event's unit into
        /// its full channel list, marks every channel CONNFAIL, clears auth data for recorders, and
        /// re-raises the event.
        /// </summary>
        private int Evt_DeviceDisConnect(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0)
            {
                // An empty event is rejected with UNKNOWN_ERROR and is not passed on.
                return (int)RES_CODE.UNKNOWN_ERROR;
            }

            //admin event
            if (EvtObj.m_lstData[0].GetType() == typeof(Log))
            {
                // A Log item makes this an admin event. It goes only to ADMIN_MAN, with no channel
                // changes.
                return OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.ADMIN_MAN });
            }

            //site event
            BaseUnit obj = (BaseUnit)EvtObj.m_lstData[0];
            // The channel list is looked up from the first item's Uuid before the event list is
            // cleared, because the clear removes that item from the event.
            List<BaseUnit> chlist = m_DataCenter.GetChannelWithSubChannels(obj.Uuid);

            EvtObj.m_lstData.Clear();

            // Each channel becomes CONNFAIL. Disable is copied only when the event's unit is a
            // Recorder; otherwise each channel keeps its own Disable value.
            foreach (BaseUnit ch in chlist)
            {
                ch.Status = ENTITY_STATUS.CONNFAIL;
                //disable property is getted from recorder except error case.
                if (obj is Recorder)
                {
                    ch.Disable = obj.Disable;

                }

                // Auth이벤트 조회를 위한 코드 추가
                // 관련된 Auth 데이터 삭제후 다시 조회
                if (ch is Recorder)
                {    
                    // For a recorder channel whose auth agent exists with a positive Authority, an
                    // audit-trail search request is built and run through Req_SearchAuthority. The
                    // agent is deleted afterwards in every case, whether or not the search ran.
                    AuthAgent agent = m_AuthStatus.GetAuthAgent(ch.Uuid);
                    if (agent != null && agent.Authority > 0)
                    {
                        RequestObj reqAuth = new RequestObj(REQ_TYPE.EVT_GET_DATA,SUB_REQ_TYPE.OBJECT_AUDIT_TRAIL);
                        SearchAuthority searchAuth = new SearchAuthority();
                        searchAuth.Uuid = ch.Uuid;
                        // ParentUuid comes from the event's first item, read before the list
                        // was rebuilt.
                        searchAuth.ParentUuid = obj.ParentUuid;
                        reqAuth.m_lstData.Add(searchAuth);
                        Req_SearchAuthority(ref reqAuth);
                    }
                    m_AuthStatus.DeleteAuthAgent(ch.Uuid);
                }

                EvtObj.m_lstData.Add(ch);
            }
            // Unlike Res_DeviceDisConnect, there is no REGISTRATION filter here. Every Camera and
            // every Epos in the rebuilt list is sent for a media status change.
            var med_list = EvtObj.m_lstData.FindAll(data => { return (data is Camera); });
            m_MedProvider.ChangeMediaStatus(med_list, EVENT_TYPE.EVT_CHANGE_CHANNEL_STATUS);

            var epos_list = EvtObj.m_lstData.FindAll(data => { return (data is Epos); });
            m_MedProvider.ChangeMediaStatus(epos_list, EVENT_TYPE.EVT_CHANGE_CHANNEL_STATUS);

            // The rebuilt event is raised without a manager list.
            return OnEventEx(EvtObj);
        }

        /// <summary>
        /// Applies a start or stop recording reply to the channel's RECORD bit and announces the
        /// change.
        /// </summary>
        private int Res_DeviceRecord(RequestObj ResObj)
        {
            MediaCtrl ctrl = (MediaCtrl)ResObj.m_lstData[0];
            BaseUnit pChannel = m_DataCenter.GetChannel(ctrl.Uuid);

            // If the channel is missing or is not a Camera, the reply is overwritten with
            // UNAVAILABLE_UNIT, whatever code the manager returned.
            if (pChannel == null || pChannel is Camera == false)
            {
                ResObj.m_nResCode = RES_CODE.UNAVAILABLE_UNIT;
                return OnResponseEx(ResObj);
            }

            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                if (ResObj.m_nCommand == REQ_TYPE.REQ_START_REC)
                {
                    // The RECORD bit changes only on SUCCESS. REQ_START_REC sets it, and any other
                    // command clears it with the inverted mask.
                    pChannel.Status |= ENTITY_STATUS.RECORD;
                }
                else
                {
                    pChannel.Status &= ~ENTITY_STATUS.RECORD;
                }

                var evt = new EventObj((ResObj.m_nCommand == REQ_TYPE.REQ_START_REC) ? EVENT_TYPE.EVT_START_RECORD : EVENT_TYPE.EVT_STOP_RECORD);
                evt.m_lstData.Add(pChannel);
                // The event carries the live channel object from the table and is passed on
                // together with MEDIA_MAN.
                NotifyEventWithoutOwner(evt, ResObj.PeekLastManType(), MAN_TYPE.MEDIA_MAN);
            }
            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Runs a duplicate check chosen by sub-command. A duplicate is answered at once with
        /// DUPLICATED_ID; otherwise the request goes to the manager or connect handler for that
        /// sub-command.
        /// </summary>
        private int Req_AddObject(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return (int)RES_CODE.ARGUMENT_ERROR;
            }

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_MEDIA)
            {
                // The cast requires the first item to be a MediaGateway. Each branch below
                // likewise casts to its own expected type.
                if (m_DataCenter.IsDuplicatedComponent((MediaGateway)ReqObj.m_lstData[0]) == true)
                {
                    ReqObj.m_nResCode = RES_CODE.DUPLICATED_ID;
                    return OnResponseEx(ReqObj);
                }

                return RequestEx(ref ReqObj, MAN_TYPE.DEVICE_MAN);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_TRANSACTIONSERVER)
            {
                if (m_DataCenter.IsDuplicatedComponent((TransactionServer)ReqObj.m_lstData[0]) == true)
                {
                    ReqObj.m_nResCode = RES_CODE.DUPLICATED_ID;
                    return OnResponseEx(ReqObj);
                }

                return RequestEx(ref ReqObj, MAN_TYPE.TRANSACTION_MAN);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER)
            {
                if (m_DataCenter.IsDuplicatedRecorder((Recorder)ReqObj.m_lstData[0]) == true)
                {
                    ReqObj.m_nResCode = RES_CODE.DUPLICATED_ID;
                    return OnResponseEx(ReqObj);
                }

                return Req_DeviceConnect(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CAMERA)
            {
                // The empty-list test can never be true after the check at the top. In practice, a
                // first item that is not a Camera is answered with UNKNOWN_ERROR.
                if (ReqObj.m_lstData.Count == 0 || ReqObj.m_lstData[0] is Camera == false)
                {
                    ReqObj.m_nResCode = RES_CODE.UNKNOWN_ERROR;
                    return OnResponseEx(ReqObj);
                }

                // Cameras with model type "ONVIF" use IsDuplicatedCameraEx. All other model types
                // use IsDuplicatedCamera.
                if (((Camera)ReqObj.m_lstData[0]).NetInfo.m_strModelType == "ONVIF")
                {
                    if (m_DataCenter.IsDuplicatedCameraEx((Camera)ReqObj.m_lstData[0]) == true)
                    {
                        ReqObj.m_nResCode = RES_CODE.DUPLICATED_ID;
                        return OnResponseEx(ReqObj);
                    }
                }
                else if (m_DataCenter.IsDuplicatedCamera((Camera)ReqObj.m_lstData[0]) == true)
                {
                    ReqObj.m_nResCode = RES_CODE.DUPLICATED_ID;
                    return OnResponseEx(ReqObj);
                }

                return Req_DeviceConnect(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_IOBOX)
            {
                // An IO box that is not a duplicate does not return here. It falls through to the
                // DB_MAN forward below.
                if (m_DataCenter.IsDuplicatedRecorderEx((Recorder)ReqObj.m_lstData[0]) == true)
                {
                    ReqObj.m_nResCode = RES_CODE.DUPLICATED_ID;
                    return OnResponseEx(ReqObj);
                }
            }

            // IO boxes and every sub-command not listed above are forwarded to DB_MAN with no
            // duplicate check.
            return RequestEx(ref ReqObj, MAN_TYPE.DB_MAN);
        }

        /// <summary>
        /// Stores newly added objects in the local tables after the manager replies, then answers
        /// the caller. Recorder and camera replies are handed to Res_DeviceConnect instead.
        /// </summary>
        private int Res_AddObject(RequestObj ResObj)
        {
            // The site-table or layout mapping is added before the result code is checked. These
            // sub-commands then continue into the general branch below.
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_ACCESS_GROUP)
            {
                AddMappingSiteTable(ResObj);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_LAYOUT)
            {
                AddMappingLayout(ResObj);
            }

            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_MEDIA)
            {
                if (ResObj.m_nResCode == RES_CODE.SUCCESS)
                {
                    BaseUnit res = (BaseUnit)ResObj.m_lstData[0];
                    ((BaseComponent)res).SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                    // SystemUuid is set to the local system value before the gateway is added to
                    // the channel table by reference.
                    m_DataCenter.AddChannel(ref res);

                    // The CHANGE_GW_SETTING list event is raised only when the reply came back
                    // through a manager.
                    if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                    {
                        var evtObj = new EventObj(EVENT_TYPE.EVT_CHANGE_LIST, SUB_EVENT_TYPE.CHANGE_GW_SETTING);
                        evtObj.m_Uuid = res.Uuid;
                        evtObj.m_lstData.Add(res);
                        OnEventEx(evtObj);
                    }
                }
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER)
            {
                return Res_DeviceConnect(ResObj);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CAMERA)
            {
                return Res_DeviceConnect(ResObj);
            }
            else
            {
                if (ResObj.m_nResCode == RES_CODE.SUCCESS)
                {
                    List<BaseUnit> lstUnit = new List<BaseUnit>();
                    List<BaseConfig> lstConfig = new List<BaseConfig>();

                    // Reply items are split into units and configs; items of neither kind are
                    // ignored. Each UserGroup also gets a new SiteTable and LayoutTable keyed by
                    // its own Uuid.
                    foreach (var data in ResObj.m_lstData)
                    {
                        if (data is BaseUnit)
                        {
                            lstUnit.Add((BaseUnit)data);
                        }
                        else if (data is BaseConfig)
                        {
                            lstConfig.Add((BaseConfig)data);
                            if (data is UserGroup)
                            {
                                m_DataCenter.AddSiteTable(data.Uuid, new SiteTable(data.Uuid, m_DataCenter.MgmtUuid));
                                m_DataCenter.AddLayoutList(data.Uuid, new LayoutTable(data.Uuid, m_DataCenter.MgmtUuid));
                            }
                        }
                    }
                    m_DataCenter.AddChannels(ref lstUnit);
                    m_DataCenter.AddConfigs(ref lstConfig);

                    if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                    {
                        var req = new RequestObj(ResObj.m_nCommand, ResObj.m_nSubCommand);
                        // The forwarded request gets a fresh sequence ID. It shares the response's
                        // data list object, not a copy, because the list reference itself is
                        // assigned.
                        req.m_nSeqID = base.GetNextSeqID();
                        req.m_nParam = ResObj.m_nParam;
                        req.m_lstData = ResObj.m_lstData;
                        // Transaction servers are forwarded to TRANSACTION_MAN; every other
                        // sub-command goes to DB_MAN.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_TRANSACTIONSERVER)
                        {
                            NotifyRequestWithoutOwner(req, ResObj.PeekLastManType(), MAN_TYPE.TRANSACTION_MAN);
                        }
                        else
                        {
                            NotifyRequestWithoutOwner(req, ResObj.PeekLastManType(), MAN_TYPE.DB_MAN);
                        }
                    }
                }
            }
            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Checks that the object exists, then routes device deletes to Req_DeviceDisConnect and
        /// all other deletes to DB_MAN.
        /// </summary>
        private int Req_DeleteObject(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return (int)RES_CODE.ARGUMENT_ERROR;
            }

            // Conservator sites and recorder imports go straight to DB_MAN without the existence
            // check.
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CONSERVATOR_SITE)
            {
                return RequestEx(ref ReqObj, MAN_TYPE.DB_MAN);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER_IMPORT)
            {
                return RequestEx(ref ReqObj, MAN_TYPE.DB_MAN);
            }

            // Only the first item is checked. A first item that is neither a BaseUnit nor a
            // BaseConfig skips the check entirely.
            if (ReqObj.m_lstData[0] is BaseUnit)
            {
                if (m_DataCenter.GetChannel(((BaseUnit)ReqObj.m_lstData[0]).Uuid) == null)
                {
                    ReqObj.m_nResCode = RES_CODE.UNAVAILABLE_UNIT;
                    return OnResponseEx(ReqObj);
                }
            }
            else if (ReqObj.m_lstData[0] is BaseConfig)
            {
                if (m_DataCenter.GetConfig(((BaseConfig)ReqObj.m_lstData[0]).Uuid) == null)
                {
                    ReqObj.m_nResCode = RES_CODE.UNAVAILABLE_UNIT;
                    return OnResponseEx(ReqObj);
                }
            }

            // Recorder, IO box, camera and Epos deletes go through the disconnect path so their
            // media, auth and channel state is cleaned up first.
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_IOBOX ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CAMERA ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_EPOS)
            {
                return Req_DeviceDisConnect(ReqObj);
            }

            return RequestEx(ref ReqObj, MAN_TYPE.DB_MAN);
        }

        /// <summary>
        /// Removes deleted objects from the local tables, answers the caller, and sends a fresh
        /// delete request to DB_MAN. Recorders and IO boxes are handled by Res_DeviceDisConnect,
        /// and layouts end with a UI event instead.
        /// </summary>
        private int Res_DeleteObject(RequestObj ResObj)
        {
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_RECORDER ||
                ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_IOBOX)
            {
                return Res_DeviceDisConnect(ResObj);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CAMERA ||
                ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_EPOS)
            {
                // A single DEL_UNIT update lists every deleted channel. The same info object is
                // then applied to every site table by changing only its Uuid.
                SiteTableInfo info = new SiteTableInfo();
                info.Operation = SiteTableInfo.OPERATION.DEL_UNIT;
                // The foreach casts every item to BaseUnit. Only extension cameras are also
                // removed from the channel table here.
                foreach (BaseUnit cam in ResObj.m_lstData)
                {
                    SiteTableInfo.ChannelAssignInfo channel = new SiteTableInfo.ChannelAssignInfo();
                    channel.ChannelNodeGuid = cam.Uuid;
                    info.ChannelNodeList.Add(channel);

                    if (cam is Camera && ((Camera)cam).Extension)
                    {
                        m_DataCenter.DeleteChannel(cam.Uuid);
                    }
                }

                foreach (var item in m_DataCenter.GetAllSiteTable() )
                {
                    info.Uuid = item.Uuid;
                    m_DataCenter.UpdateSiteTable(info);
                }

            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_ACCESS_GROUP)
            {
                // An access group is removed from the site-table mapping before its channel and
                // sub-channels are deleted.
                DeleteMappingSiteTable(ResObj);
                m_DataCenter.DeleteChannelWithSubChannels(((BaseUnit)ResObj.m_lstData[0]).Uuid);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_USER)
            {
                // Deleting a user removes its channels, site table, layout list and config, all
                // keyed by the first item's Uuid.
                m_DataCenter.DeleteChannelWithSubChannels(((BaseConfig)ResObj.m_lstData[0]).Uuid);
                m_DataCenter.DeleteSiteTable(((BaseConfig)ResObj.m_lstData[0]).Uuid);
                m_DataCenter.DeleteLayoutList(((BaseConfig)ResObj.m_lstData[0]).Uuid);
                m_DataCenter.DeleteConfig(((BaseConfig)ResObj.m_lstData[0]).Uuid);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_CONSERVATOR_SITE && ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                m_DataCenter.DeleteConfig(((BaseConfig)ResObj.m_lstData[0]).Uuid);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.OBJECT_LAYOUT)
            {
                // The layout branch removes the mapping and every layout config, answers the
                // caller, and returns the result of a UI_MAN-only event. It therefore skips the
                // DB_MAN request below.
                DeleteMappingLayout(ResObj);
                foreach (BaseConfig base_config in ResObj.m_lstData)
                {
                    m_DataCenter.DeleteConfig(base_config.Uuid);
                }

                // The response result is ignored here; the method returns the event's result
                // instead.
                OnResponseEx(ResObj);

                var evtObj = new EventObj(EVENT_TYPE.EVT_DEL_OBJECT, SUB_EVENT_TYPE.CHG_USER_LAYOUT);
                BaseConfig config = (BaseConfig)ResObj.m_lstData[0];
                var lstMan = new List<MAN_TYPE> { MAN_TYPE.UI_MAN };
                evtObj.m_Uuid = config.Uuid;
                evtObj.m_lstData.Add(config);
                return OnEventEx(evtObj, lstMan);
            }
            else
            {
                // For any other sub-command, each unit is removed from the channel table and each
                // config from the config table.
                foreach (var data in ResObj.m_lstData)
                {
                    if (data is BaseUnit)
                    {
                        m_DataCenter.DeleteChannel(((BaseUnit)data).Uuid);
                    }
                    else if (data is BaseConfig)
                    {
                        m_DataCenter.DeleteConfig(((BaseConfig)data).Uuid);
                    }
                }
            }

            // Every branch that reaches this point sends a new REQ_DEL_OBJECT request to DB_MAN,
            // whatever the result code. It has a fresh sequence ID and shares the response's data
            // list.
            var org = new RequestObj(REQ_TYPE.REQ_DEL_OBJECT, ResObj.m_nSubCommand);
            org.m_nSeqID = base.GetNextSeqID();
            org.m_nParam = ResObj.m_nParam;
            org.m_lstData = ResObj.m_lstData;

            NotifyRequestWithoutOwner(org, ResObj.PeekLastManType(), MAN_TYPE.DB_MAN);
            return OnResponseEx(ResObj);
        }
    }
}
