/*
 * Handles camera and monitoring traffic for SystemMan by translating requests, responses and
 * events between the data center's channel store and other managers. Request handlers validate or
 * rewrite the payload against stored channels, then either answer directly with OnResponseEx or
 * forward through RequestEx to DEVMGMT_MAN or IFSM_SERV_MAN. Response and event handlers write
 * results back into m_DataCenter, then notify SYSTEM_MAN and IFSM_SERV_MAN with EventObj messages.
 * Multi-step flows track their stage in m_nParam, so the same response handler can forward once
 * and finish on a later pass. The media server section syncs record schedules and holidays by
 * sending XML-serialized MediaServerConfig commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonLib;
using CommonLib.IManager;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;

using XmlLib;
using DataCenterLib;
using LogLib;
using ConvertLib;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        /// <summary>
        /// Fills the VideoProfile's profile list from CameraEx channels and always answers with
        /// OnResponseEx. Only exact CameraEx instances contribute, because GetType() ==
        /// typeof(CameraEx) does not match subclasses.
        /// </summary>
        private int Req_VideoProfile(RequestObj ReqObj)
        {
            VideoProfile infoVideoProfile = (VideoProfile)ReqObj.m_lstData[0];

            // Uuids are handled in order and their results are appended, so one request can mix
            // profiles from several cameras.
            foreach (Guid uuid in infoVideoProfile.m_lstUuid)
            {
                // An empty uuid or the media gateway uuid means every camera under the gateway.
                if (uuid == Guid.Empty || uuid == GlobalValue.MediaGatewayUuid)
                {
                    List<BaseUnit> lstMgUnit = m_DataCenter.GetChannelWithSubChannels(GlobalValue.MediaGatewayUuid);
                    // Keeps video cameras whose capability lacks the TYPE_DECODER bit. For
                    // example, a capability with that bit set is dropped even if it has other
                    // bits.
                    lstMgUnit = lstMgUnit.FindAll(
                        delegate(BaseUnit obj)
                        {
                            return obj.ChannelType == CHANNEL_TYPE.VIDEO_CAMERA
                                && ((long)obj.Capability & (long)CAMERA_CAPABILITY.TYPE_DECODER) != (long)CAMERA_CAPABILITY.TYPE_DECODER;
                        }
                        );

                    foreach (Camera item in lstMgUnit)
                    {
                        // Only cameras whose status has the STATUS_CONNECTED bit contribute
                        // profiles; disconnected ones are skipped silently.
                        if (((long)item.Status & (long)ENTITY_STATUS.STATUS_CONNECTED) == (long)ENTITY_STATUS.STATUS_CONNECTED)
                        {
                            if (item.GetType() == typeof(CameraEx))
                            {
                                infoVideoProfile.m_lstProfile.AddRange(((CameraEx)item).GetAllVideoProfileInfos());
                            }
                        }
                    }

                    // The gateway case already covers all cameras, so any uuids after it in the
                    // list are not processed.
                    break;
                }

                // An unknown uuid returns null and adds nothing, with no error code set.
                BaseUnit bu = m_DataCenter.GetChannel(uuid);

                if (bu != null)
                {
                    // A CAMERA data type is treated as a parent, so the profiles of its
                    // sub-channels are collected.
                    if (bu.DataType == DATA_TYPE.CAMERA)
                    {
                        List<BaseUnit> lstMgUinit = new List<BaseUnit>();
                        m_DataCenter.GetSubChannels(uuid, ref lstMgUinit);

                        foreach (BaseUnit subChannel in lstMgUinit)
                        {
                            {
                                if (subChannel.GetType() == typeof(CameraEx))
                                {
                                    infoVideoProfile.m_lstProfile.AddRange(((CameraEx)subChannel).GetAllVideoProfileInfos());
                                }
                            }
                        }
                    }

                    // This check is separate from the one above. A unit that is both a CAMERA data
                    // type and a VIDEO_CAMERA channel contributes its sub-channels' profiles and
                    // then its own.
                    if (bu.ChannelType == CHANNEL_TYPE.VIDEO_CAMERA)
                    {
                        if (bu.GetType() == typeof(CameraEx))
                        {
                            infoVideoProfile.m_lstProfile.AddRange(((CameraEx)bu).GetAllVideoProfileInfos());
                        }
                    }
                }
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Routes an IP scan request by its Uuid. An empty Uuid goes to DEVMGMT_MAN as is; any
        /// other Uuid takes the media server configuration path.
        /// </summary>
        private int Req_DeviceAutoScan(RequestObj ReqObj)
        {
            DeviceIpScan scanInfo = (DeviceIpScan)ReqObj.m_lstData[0];

            if (scanInfo.Uuid == Guid.Empty)
            {
                return RequestEx(ref ReqObj, MAN_TYPE.DEVMGMT_MAN);
            }
            else
            {
                return Req_MediaServerConfig(ReqObj);
            }
        }

        /// <summary>
        /// A NET_INSTALL_DEVRESCAN sub-command takes the media server configuration path; every
        /// other install sub-command is forwarded to DEVMGMT_MAN unchanged.
        /// </summary>
        private int Req_DeviceIpInstall(RequestObj ReqObj)
        {
            DeviceIpInstall installInfo = (DeviceIpInstall)ReqObj.m_lstData[0];

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.NET_INSTALL_DEVRESCAN)
            {
                return Req_MediaServerConfig(ReqObj);
            }
            else
            {
                return RequestEx(ref ReqObj, MAN_TYPE.DEVMGMT_MAN);
            }
        }

        /// <summary>
        /// Checks a connect or update request against the stored channel, replaces the payload with
        /// that stored channel for the two known commands, then forwards to DEVMGMT_MAN. For any
        /// other command the original payload is forwarded unchanged.
        /// </summary>
        private int Req_CameraConnect(RequestObj ReqObj)
        {
            // The first payload item must be a BaseUnit; any further items are ignored.
            BaseUnit bu = (BaseUnit)ReqObj.m_lstData[0];

            // Don`t Support Sensor & Alarm Out - Revision 1.4.4

            if (bu.ChannelType != CHANNEL_TYPE.VIDEO_CAMERA)
            {
                // Non-video channels get NOT_SUPPORT straight back, and nothing is forwarded.
                ReqObj.m_nResCode = RES_CODE.NOT_SUPPORT;
                return OnResponseEx(ReqObj);
            }

            // The request object is only a carrier. The stored channel with the same Uuid is the
            // one that gets edited and forwarded.
            BaseUnit sysCh = m_DataCenter.GetChannel(bu.Uuid);

            if (sysCh == null)
            {
                // An unknown Uuid is answered with NO_DATA instead of being forwarded.
                ReqObj.m_nResCode = RES_CODE.NO_DATA;
                return OnResponseEx(ReqObj);
            }

            if (ReqObj.m_nCommand == REQ_TYPE.CHANNEL_MAN && ReqObj.m_nSubCommand == SUB_REQ_TYPE.UPDATE)
            {
                // An update copies only the name, description and network info onto the stored
                // channel; other fields keep their stored values.
                sysCh.Name = bu.Name;
                sysCh.Description = bu.Description;
                ((Camera)sysCh).NetInfo = ((Camera)bu).NetInfo;

                // The stored status is written back into the incoming object, so its status never
                // overrides the stored one.
                bu.Status = sysCh.Status;
                m_DataCenter.UpdateChannel(sysCh);

                // The payload is swapped for the stored channel, so DEVMGMT_MAN gets the full
                // stored record and not the partial client copy.
                ReqObj.m_lstData.Clear();
                ReqObj.m_lstData.Add(sysCh);
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.CAMERA_CONNECT)
            {
                // A plain connect changes no fields. It stores the current record and forwards
                // that record.
                m_DataCenter.UpdateChannel(sysCh);

                ReqObj.m_lstData.Clear();
                ReqObj.m_lstData.Add(sysCh);
            }

            return RequestEx(ref ReqObj, MAN_TYPE.DEVMGMT_MAN);
        }

        /// <summary>
        /// Disables a camera channel and its matching sensor-in and alarm-out siblings, then
        /// forwards them all to DEVMGMT_MAN. An empty payload returns -1 at once, and no response
        /// is sent.
        /// </summary>
        private int Req_CameraDisconnect(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            // The camera is looked up by the Uuid of the first payload item.
            BaseUnit sysCh = m_DataCenter.GetChannel(ReqObj.m_lstData[0].Uuid);

            if (sysCh == null)
            {
                ReqObj.m_nResCode = RES_CODE.NO_DATA;
                return OnResponseEx(ReqObj);
            }

            List<BaseUnit> lstSubChannel = new List<BaseUnit>();
            // Siblings are the sub-channels of the camera's parent, so the list includes the
            // camera itself.
            m_DataCenter.GetSubChannels(sysCh.ParentUuid, ref lstSubChannel);

            // A parent with no sub-channels is reported as NO_DATA.
            if (lstSubChannel.Count == 0)
            {
                ReqObj.m_nResCode = RES_CODE.NO_DATA;
                return OnResponseEx(ReqObj);
            }

            // A camera without an OID entry gets a null strOID, and then no sibling can match
            // below.
            string strOID = sysCh.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) ? sysCh.m_lstTempParam[TEMP_PARAM_KEY.OID] : null;

            // Keeps only sensor-in and alarm-out siblings whose OID has the same two characters as
            // the camera's OID, starting at character index 16 in each. Video channels and
            // siblings without an OID are never kept.
            IList<BaseUnit> lstRes = (List<BaseUnit>)lstSubChannel.FindAll(
                delegate(BaseUnit obj)
                {
                    if (obj.ChannelType == CHANNEL_TYPE.SENSOR_IN || obj.ChannelType == CHANNEL_TYPE.ALARM_OUT)
                        if (strOID != null && obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
                            return (String.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], 16, strOID, 16, 2) == 0);

                    return false;
                }
                );

            if (lstRes != null)
            {
                // The payload is rebuilt with the camera first and then each matched sibling, in
                // that order.
                ReqObj.m_lstData.Clear();
                // Parent Disable - Revision 1.4.4
                sysCh.Disable = true;
                // The camera is disabled and its status cleared before it is stored, so the data
                // center shows it offline before DEVMGMT_MAN replies.
                sysCh.Status = CommonLib.ENTITY_STATUS.STATUS_NONE;

                ReqObj.m_lstData.Add(sysCh);
                m_DataCenter.UpdateChannel(sysCh);

                // Each matched sibling is disabled and cleared in the same way as the camera and
                // stored one by one.
                foreach (BaseUnit bu in lstRes)
                {
                    bu.Disable = true;
                    bu.Status = CommonLib.ENTITY_STATUS.STATUS_NONE;

                    m_DataCenter.UpdateChannel(bu);
                    ReqObj.m_lstData.Add(bu);
                }

                return RequestEx(ref ReqObj, MAN_TYPE.DEVMGMT_MAN);
            }

            ReqObj.m_nResCode = RES_CODE.NO_DATA;
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Applies a connect response to the store. It raises connect and disconnect events for
        /// status changes, answers the caller, then sends the created items to SYSTEM_MAN and the
        /// updated items to IFSM_SERV_MAN.
        /// </summary>
        private int Res_CameraConnect(RequestObj ResObj)
        {
            int nRet = 0;
            // Two batches are collected. evtCctv gathers newly created objects and evtSCctv
            // gathers updated ones, and each is sent only if it is not empty.
            EventObj evtCctv = new EventObj(EVENT_TYPE.EVENT_MAN, (SUB_EVENT_TYPE)EVENT_TYPE.EVENT_MAN);
            EventObj evtSCctv = new EventObj(EVENT_TYPE.EVENT_MAN, (SUB_EVENT_TYPE)EVENT_TYPE.EVENT_MAN);

            foreach (BaseObj obj in ResObj.m_lstData)
            {
                // The flags are reset for each object, because the UpdateChannel and UpdateEntity
                // overloads used here report through out parameters.
                bool bCreate = false;
                bool bUpdate = false;
                if (obj.DataType == DATA_TYPE.CHANNEL
                 || obj.DataType == DATA_TYPE.CAMERA)
                {
                    BaseUnit bu = (BaseUnit)obj;
                    // Channels unknown to the data center are skipped; a response cannot create a
                    // channel here.
                    BaseUnit ch = m_DataCenter.GetChannel(bu.Uuid);
                    if (null != ch)
                    {
                        BaseUnit old_bu = bu;
                        // The stored status is captured before the update so the connection bit
                        // can be compared afterwards.
                        ENTITY_STATUS oldStatus = ch.Status;
                        // The incoming object keeps the stored creation time, so an update does
                        // not reset it.
                        bu.CreateTime = ch.CreateTime;
                        // The stored channel and the incoming object are merged by the data
                        // center's copy helper, which leaves client data out; the merged object is
                        // then stored.
                        m_DataCenter.CopyChannelWithoutClientData(ch, old_bu);
                        m_DataCenter.UpdateChannel(old_bu, out bUpdate, out bCreate);

                        if (ch.ChannelType == CHANNEL_TYPE.VIDEO_CAMERA)
                        {
                            //  Camera Connect 상태 변경 시 Event 전달
                            if (((long)oldStatus & (long)ENTITY_STATUS.STATUS_CONNECTED) == (long)ENTITY_STATUS.STATUS_CONNECTED
                             && ((long)ch.Status & (long)ENTITY_STATUS.STATUS_CONNECTED) != (long)ENTITY_STATUS.STATUS_CONNECTED)
                            {
                                EventObj msg = new EventObj(EVENT_TYPE.CAMERA_DISCONNECTED);
                                msg.m_Uuid = ch.Uuid;
								msg.m_ParentUuid = ch.ParentUuid;

                                OnEventEx(msg, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
                            }
                            else if (((long)oldStatus & (long)ENTITY_STATUS.STATUS_CONNECTED) != (long)ENTITY_STATUS.STATUS_CONNECTED
                                  && ((long)ch.Status & (long)ENTITY_STATUS.STATUS_CONNECTED) == (long)ENTITY_STATUS.STATUS_CONNECTED)
                            {
                                EventObj msg = new EventObj(EVENT_TYPE.CAMERA_CONNECTED);
                                msg.m_Uuid = ch.Uuid;
								msg.m_ParentUuid = ch.ParentUuid;

                                OnEventEx(msg, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
                            }
                        }

                        if (bUpdate)
                            evtSCctv.m_lstData.Add(obj);

                        if (bCreate)
                            evtCctv.m_lstData.Add(obj);
                    }
                }
                else if (obj.DataType == DATA_TYPE.ENTITY)
                {
                    // Entities follow the same rule as channels: they are updated and batched only
                    // if they already exist in the data center.
                    BaseEntity entity = (BaseEntity)obj;
                    BaseEntity old_entity = m_DataCenter.GetEntity(entity.Uuid);
                    if (null != old_entity)
                    {
                        m_DataCenter.UpdateEntity((BaseEntity)obj, out bUpdate, out bCreate);
                        if (bUpdate)
                            evtSCctv.m_lstData.Add(obj);

                        if (bCreate)
                            evtCctv.m_lstData.Add(obj);
                    }
                }
            }

            // The caller is answered before the batch events go out, and nRet keeps the result of
            // OnResponseEx.
            nRet = OnResponseEx(ResObj);

            if (evtCctv.m_lstData.Count > 0)
            {
                LogManager.OutputDebugString(LOG_LEVEL.INFO, this, String.Format("[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => CONSOLE_MAN",
                                                                    evtCctv.m_nCommand, evtCctv.m_nSubCommand, ResObj.m_nSeqID, evtCctv.m_lstData.Count
                                                                    )
                                                                    );
                // The created-object batch goes to SYSTEM_MAN.
                OnEventEx(evtCctv, new List<MAN_TYPE>() { MAN_TYPE.SYSTEM_MAN });
            }

            if (evtSCctv.m_lstData.Count > 0)
            {
                LogManager.OutputDebugString(LOG_LEVEL.INFO, this, String.Format("[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => SM_MAN",
                                                                    evtSCctv.m_nCommand, evtSCctv.m_nSubCommand, ResObj.m_nSeqID, evtSCctv.m_lstData.Count
                                                                    )
                                                                    );
                // The updated-object batch goes to IFSM_SERV_MAN.
                OnEventEx(evtSCctv, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
            }

            return nRet;
        }

        /// <summary>
        /// Two-stage handler keyed on m_nParam. The first pass (0) marks stage 1 and forwards the
        /// response to IFSM_SERV_MAN; a later pass with a nonzero m_nParam answers the caller and
        /// sends the follow-up events.
        /// </summary>
        private int Res_CameraDisconnect(RequestObj ResObj)
        {
            int nRet = 0;

            if (ResObj.m_nParam == 0)
            {
                ResObj.m_nParam = 1;
                return RequestEx(ref ResObj, MAN_TYPE.IFSM_SERV_MAN);
            }

            nRet = OnResponseEx(ResObj);

            EventObj msg = new EventObj(EVENT_TYPE.EVENT_MAN, (SUB_EVENT_TYPE)EVENT_TYPE.EVENT_MAN);
            // SYSTEM_MAN gets the response's own data list inside the event, whatever the result
            // code.
            msg.m_lstData = ResObj.m_lstData;
            OnEventEx(msg, new List<MAN_TYPE>() { MAN_TYPE.SYSTEM_MAN });

            // Media status reset and disconnect events happen only on SUCCESS.
            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                // Reset Media Agent Info
                m_MedProvider.ChangeMediaStatus(ResObj.m_lstData, EVENT_TYPE.MEDIAAGENT);

                // Revision 1.4.4 - Camera Disconnect
                IList<BaseObj> lstCam = (List<BaseObj>)ResObj.m_lstData.FindAll(
                    delegate(BaseObj obj)
                    {
                        // Picks video camera channels out of the payload, so sensor and alarm
                        // entries get no CAMERA_DISCONNECTED event.
                        return obj.DataType == DATA_TYPE.CHANNEL && ((BaseChannel)obj).ChannelType == CHANNEL_TYPE.VIDEO_CAMERA;
                    }
                );

                if (lstCam != null)
                {
                    // Each camera gets its own CAMERA_DISCONNECTED event to IFSM_SERV_MAN,
                    // carrying its Uuid and parent Uuid.
                    foreach (BaseUnit cam in lstCam)
                    {
                        EventObj devEvt = new EventObj(EVENT_TYPE.CAMERA_DISCONNECTED);
                        devEvt.m_Uuid = cam.Uuid;
                        devEvt.m_ParentUuid = cam.ParentUuid;

                        OnEventEx(devEvt, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// Resets the channels and entities listed in a camera-delete event and stores them. It
        /// notifies SYSTEM_MAN when m_nParam2 is EVENT_DELETE and always forwards the event to
        /// IFSM_SERV_MAN.
        /// </summary>
        private int Evt_CameraDelete(EventObj EvtObj)
        {
            // Child Channel 획득 및 Client Data 삭제
            List<BaseUnit> lstSubChannel = new List<BaseUnit>();
            m_DataCenter.GetSubChannels(EvtObj.m_Uuid, ref lstSubChannel);

            BaseObj[] dataList = new BaseObj[EvtObj.m_lstData.Count];
            EvtObj.m_lstData.CopyTo(dataList);
            // Null entries are dropped, so the loops below and the forwarded event see only real
            // objects.
            EvtObj.m_lstData = EvtObj.m_lstData.FindAll(
                delegate(BaseObj obj)
                {
                    return (object)obj != null;
                }
            );

            // PD 모듈에 의해 존재하지 않는 Uuid를 요청하는 현상 확인 보완 - Ver 1.1.9
            foreach (BaseObj tempCh in EvtObj.m_lstData)
            {
                if (tempCh.DataType == DATA_TYPE.CHANNEL)
                {
                    // A channel is reset and then stored, so the data center holds the reset
                    // values.
                    ResetChannel((BaseChannel)tempCh);

                    m_DataCenter.UpdateChannel((BaseUnit)tempCh);
                }
                else if (tempCh.DataType == DATA_TYPE.ENTITY)
                {
                    ((BaseEntity)tempCh).Capability = ENTITY_CAPABILITY.DEFAULT;

                    // An entity is returned to DEFAULT capability before it is stored.
                    m_DataCenter.UpdateEntity((BaseEntity)tempCh);
                }
            }

            if (EvtObj.m_nParam2 == (int)EVT_STATUS.EVENT_DELETE)
            {
                EventObj evtSm = new EventObj(EVENT_TYPE.EVENT_MAN, (SUB_EVENT_TYPE)EVENT_TYPE.EVENT_MAN);
                // The SYSTEM_MAN event shares the same list instance as the forwarded event.
                evtSm.m_lstData = EvtObj.m_lstData;

                OnEventEx(evtSm, new List<MAN_TYPE>() { MAN_TYPE.SYSTEM_MAN });
            }
            return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
        }

        /// <summary>
        /// Handles a camera delete response in stages. With m_nParam 2 it resets the camera and its
        /// sensor and alarm siblings, then re-forwards with stage 3; any other stage notifies
        /// SYSTEM_MAN, removes the cameras' media agents and answers the caller.
        /// </summary>
        private int Res_CameraDelete(RequestObj ResObj)
        {
            // A failed response is passed straight back, and no local state changes.
            if (ResObj.m_nResCode != RES_CODE.SUCCESS)
                return OnResponseEx(ResObj);

            // Only video camera channels from the payload are processed.
            List<BaseObj> lstCam = ResObj.m_lstData.FindAll(
                delegate(BaseObj obj)
                {
                    return obj.DataType == DATA_TYPE.CHANNEL && ((BaseChannel)obj).ChannelType == CHANNEL_TYPE.VIDEO_CAMERA;
                }
            );

            if (lstCam == null)
            {
                ResObj.m_nResCode = RES_CODE.INVALID_DATA;
                return OnResponseEx(ResObj);
            }

            // Stage 2 runs the local reset. After it, m_nParam is set to 3 so the next pass
            // through this handler takes the finishing path.
            if (ResObj.m_nParam == 2)
            {
                foreach (BaseUnit reqCamChannel in lstCam)
                {
                    List<BaseUnit> lstSubChannel = new List<BaseUnit>();
                    m_DataCenter.GetSubChannels(reqCamChannel.ParentUuid, ref lstSubChannel);

                    // A camera whose parent has no sub-channels ends the whole response with
                    // NO_DATA, and any cameras later in the list are not processed.
                    if (lstSubChannel.Count == 0)
                    {
                        ResObj.m_nResCode = RES_CODE.NO_DATA;
                        return OnResponseEx(ResObj);
                    }

                    // Finds the stored copy of the requested camera among its parent's
                    // sub-channels, matching by Uuid.
                    BaseUnit camCh = lstSubChannel.Find(
                        delegate(BaseUnit obj)
                        {
                            return obj.Uuid == reqCamChannel.Uuid;
                        }
                    );

                    if (camCh != null)
                    {
                        string strOID = "";
                        // The camera OID is parsed into a 10-byte array only if the camera has
                        // one; otherwise byOID stays as allocated.
                        byte[] byOID = new byte[10];
                        if (camCh.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
                        {
                            strOID = camCh.m_lstTempParam[TEMP_PARAM_KEY.OID];
                            CommUtil.ConvertstrOIDTbyteOID(ref byOID, strOID);
                        }

                        foreach (BaseUnit subCh in lstSubChannel)
                        {
                            string strSubOID;
                            if (subCh.m_lstTempParam.TryGetValue(TEMP_PARAM_KEY.OID, out strSubOID))
                            {
                                byte[] bySubOID = new byte[10];
                                CommUtil.ConvertstrOIDTbyteOID(ref bySubOID, strSubOID);

                                // Siblings whose parsed OID has the same byte at index 8 as the
                                // camera's are reset. Their names are built from bytes 8 and 9 of
                                // the sibling OID.
                                if (bySubOID[8] == byOID[8])
                                {
                                    uint nCamNo = bySubOID[8];
                                    uint nPortNo = bySubOID[9];

                                    if (subCh.ChannelType == CHANNEL_TYPE.SENSOR_IN)
                                    {
                                        subCh.Capability = ENTITY_CAPABILITY.DEFAULT;
                                        // The name is rebuilt with two-digit fields. For example,
                                        // byte 8 = 3 and byte 9 = 1 give "Sensor03-01".
                                        subCh.Name = string.Format("Sensor{0:d02}-{1:d02}", nCamNo, nPortNo);
                                        subCh.Description = "";
                                        m_DataCenter.UpdateChannel(subCh);
                                        // Reset siblings are appended to the response payload, so
                                        // the next stage and the later SYSTEM_MAN event include
                                        // them.
                                        ResObj.m_lstData.Add(subCh);
                                    }
                                    else if (subCh.ChannelType == CHANNEL_TYPE.ALARM_OUT)
                                    {
                                        subCh.Capability = ENTITY_CAPABILITY.DEFAULT;
                                        // Alarm outputs get the same reset, named "AlarmOut" plus
                                        // the same two-digit fields, for example "AlarmOut03-01".
                                        subCh.Name = string.Format("AlarmOut{0:d02}-{1:d02}", nCamNo, nPortNo);
                                        subCh.Description = "";
                                        m_DataCenter.UpdateChannel(subCh);
                                        ResObj.m_lstData.Add(subCh);
                                    }
                                }
                            }
                        }

                        // The camera itself is reset and stored after its siblings.
                        ResetChannel((BaseChannel)camCh);
                        m_DataCenter.UpdateChannel(camCh);
                    }
                }

                ResObj.m_nParam = 3;
                return RequestEx(ref ResObj, MAN_TYPE.IFSM_SERV_MAN);
            }

            // The finishing path shares the payload list with the SYSTEM_MAN event, so that event
            // also carries any siblings added in stage 2.
            EventObj evtSm = new EventObj(EVENT_TYPE.EVENT_MAN, (SUB_EVENT_TYPE)EVENT_TYPE.EVENT_MAN);
            evtSm.m_lstData = ResObj.m_lstData;
            OnEventEx(evtSm, new List<MAN_TYPE>() { MAN_TYPE.SYSTEM_MAN });

            foreach (BaseUnit cam in lstCam)
            {
                // Every media agent tied to each deleted camera's Uuid is removed before the
                // caller is answered.
                m_MedProvider.DeleteMediaAgentWithCameraUuid(cam.Uuid, false);
            }

            return OnResponseEx(ResObj);
        }

        #region MediaServer Management Section //Revision 1.3.


        /// <summary>
        /// Builds a REDIRECT request for DEVMGMT_MAN that updates (CFG_LAN_CMD_UPD) the
        /// system-setting item of the given media server. The request carries only
        /// EventDiscardDuration, serialized as SystemSettingInfo XML.
        /// </summary>
        private int Req_UpdateMediaServerEventDiscardDuration(Guid componentUuid, UInt32 discardDuration) //Revision 1.4.3 for EventPolling
        {
            RequestObj reqObj = new RequestObj(REQ_TYPE.REDIRECT);
            MediaServerConfig mediaServerConfig = new MediaServerConfig();
            mediaServerConfig.Uuid = componentUuid;
            mediaServerConfig.m_nMsCommand = (UInt32)MSCfgCmd.CFG_LAN_CMD_UPD;		// Command Type
            mediaServerConfig.m_nMsSubCommand = (UInt32)MSCfgItemSel.CFG_ITEM_SYSTEM_SETTING;				// SubCommand Type
            SystemSettingInfo systemSettingInfo = new SystemSettingInfo();
            systemSettingInfo.EventDiscardDuration = discardDuration;
            mediaServerConfig.m_strXmlData = XMLSerializeManager.SerializeString(systemSettingInfo);
            reqObj.m_lstData.Add(mediaServerConfig);
            LogManager.OutputDebugString(LOG_LEVEL.DEBG, this, String.Format("Req_UpdateMediaServerEventDiscardDuration UUID({0}), DiscardDuration({1})", mediaServerConfig.Uuid, discardDuration));
            return RequestEx(ref reqObj, MAN_TYPE.DEVMGMT_MAN);
        }

        /// <summary>
        /// Sends a GET for the record schedule of the given media server to DEVMGMT_MAN as a
        /// REDIRECT. No XML body is attached.
        /// </summary>
        private int Req_GetMediaServerSchedule(Guid componentUuid)
        {
            RequestObj reqObj = new RequestObj(REQ_TYPE.REDIRECT);
            MediaServerConfig mediaServerConfig = new MediaServerConfig();
            mediaServerConfig.Uuid = componentUuid;
            mediaServerConfig.m_nMsCommand = (UInt32)MSCfgCmd.CFG_LAN_CMD_GET;		// Command Type
            mediaServerConfig.m_nMsSubCommand = (UInt32)MSCfgItemSel.CFG_ITEM_RECORD_SCHEDULE;				// SubCommand Type

            reqObj.m_lstData.Add(mediaServerConfig);

            return RequestEx(ref reqObj, MAN_TYPE.DEVMGMT_MAN);
        }

        /// <summary>
        /// Brings a media server's record schedules in line with the schedule list from
        /// IFSM_SERV_MAN. Missing schedules are sent with SET, changed revisions with UPD, and
        /// schedules that exist only on the media server with DEL. If anything was sent, the
        /// holidays are sent again. It always returns 0 and sends no response for ResObj.
        /// </summary>
        private int Res_GetMediaServerSchedule(RequestObj ResObj)
        {
            // The first payload item holds the media server's current schedules as XML. objs stays
            // null when that XML is null.
            MediaServerConfig mediaServerConfig = (MediaServerConfig)ResObj.m_lstData[0];
            ObjectList objs = null;

            if (mediaServerConfig.m_strXmlData != null)
                objs = XMLSerializeManager.DeserializeObject<ObjectList>(mediaServerConfig.m_strXmlData);

            // Request By CALDAVIO
            RequestObj reqObj = new RequestObj(REQ_TYPE.SCHEDULE_MAN, SUB_REQ_TYPE.GET);
            // reqObj is passed by ref and its result code and data are read right after the call.
            RequestEx(ref reqObj, MAN_TYPE.IFSM_SERV_MAN);

            if (reqObj.m_nResCode != RES_CODE.SUCCESS)
            {
                // Without the schedule list the whole sync is skipped and only logged.
                LogManager.OutputDebugString(LOG_LEVEL.INFO, this, String.Format(
                                            "[ERROR] Res_GetMediaServerSchedule CMD({0}/{1}) Seq({2}) ResCode({3}) - Record Schedule Update Skip",
                                            reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_nSeqID, reqObj.m_nResCode));
                return 0;
            }

            List<BaseConfig> listScheduleConfig = new List<BaseConfig>();
            List<BaseConfig> listScheduleGuid = new List<BaseConfig>();
            bool bUpdateNeeded = false;

            // Splits the schedule reply by exact type. ScheduleInfo objects become the conversion
            // data, and RecordSchedule objects are the schedules to sync. Any other type is
            // ignored.
            foreach (BaseObj bo in reqObj.m_lstData)
            {
                BaseConfig cfgObj = (BaseConfig)bo;

                if (cfgObj.GetType() == typeof(ScheduleInfo))
                {
                    listScheduleConfig.Add(cfgObj);
                }
                else if (cfgObj.GetType() == typeof(RecordSchedule))
                {
                    listScheduleGuid.Add(cfgObj);
                }
            }

            foreach (BaseConfig bc in listScheduleGuid)
            {
                RecordSchedule schedule = (RecordSchedule)bc;

                // bFound stays true when no media server schedule has this GUID, so true means the
                // schedule must be added. A GUID that fails to parse becomes Guid.Empty.
                bool bFound = true;
                if (objs == null)
                {
                    // With no media server XML at all, no schedules are added, and the check
                    // section below is skipped too.
                    break;
                }
                if (objs.MsSchedule == null)
                {
                    // An XML list with no MsSchedule entries means every RecordSchedule is added.
                    bFound = true;
                }
                else
                {
                    foreach (MsSchedule ms in objs.MsSchedule)
                    {
                        Guid guid;
                        Guid.TryParse(ms.GUID, out guid);
                        if (schedule.Uuid == guid)
                        {
                            bFound = false;
                            break;
                        }
                    }
                }
                if (bFound == true)
                {
                    LogManager.OutputDebugString(LOG_LEVEL.DEBG, this, String.Format("ADD_SCHEDULE MediaServerUID({0}) CALDAVIO[GUID({1}), Revision({2})]",
                        mediaServerConfig.Uuid,
                        schedule.Uuid,
                         schedule.m_nRevisionNumber));

                    // The schedule is converted together with the ScheduleInfo list, serialized,
                    // and sent as a SET to this media server.
                    MsSchedule convertSchedule = MediaServerConverter.ConvertSchedule(schedule, listScheduleConfig);

                    RequestObj reqOb = new RequestObj(REQ_TYPE.REDIRECT);
                    MediaServerConfig mediaServerConfigOb = new MediaServerConfig();
                    mediaServerConfigOb.Uuid = mediaServerConfig.Uuid;
                    mediaServerConfigOb.m_nMsCommand = (UInt32)MSCfgCmd.CFG_LAN_CMD_SET;
                    mediaServerConfigOb.m_nMsSubCommand = (UInt32)MSCfgItemSel.CFG_ITEM_RECORD_SCHEDULE;
                    mediaServerConfigOb.m_strXmlData = XMLSerializeManager.SerializeString(convertSchedule);
                    reqOb.m_lstData.Add(mediaServerConfigOb);

                    // Send MS Schedule Update
                    RequestEx(ref reqOb, MAN_TYPE.DEVMGMT_MAN);

                    bUpdateNeeded = true;

                }
            }

            #region media server check
            if (objs != null)
            {
                if (objs.MsSchedule != null)
                {
                    // Second pass, run from the media server's side: each of its schedules is
                    // matched to a RecordSchedule by GUID.
                    foreach (MsSchedule ms in objs.MsSchedule)
                    {
                        RecordSchedule schedule = null;
                        foreach (BaseConfig bc in listScheduleGuid)
                        {
                            RecordSchedule CALDAVIOScheduleOb = (RecordSchedule)bc;
                            Guid guid;
                            Guid.TryParse(ms.GUID, out guid);
                            if (CALDAVIOScheduleOb.Uuid == guid)
                            {
                                schedule = CALDAVIOScheduleOb;
                                break;
                            }
                        }
                        if (schedule != null)
                        {
                            // A matching schedule is resent only when the revision numbers differ.
                            // For example, media server revision 4 against revision 5 triggers an
                            // UPD, while equal revisions send nothing.
                            if (ms.RevisionNumber != schedule.m_nRevisionNumber)
                            {
                                LogManager.OutputDebugString(LOG_LEVEL.DEBG, this, String.Format("UPDATE_SCHEDULE  MediaServerUID({0}) CALDAVIO[GUID({1}), Revision({2})], MS[GUID({3}), Revision({4})]", 
                                    mediaServerConfig.Uuid, 
                                    schedule.Uuid, 
                                    schedule.m_nRevisionNumber,
                                    ms.GUID,
                                    ms.RevisionNumber));

                                MsSchedule convertSchedule = MediaServerConverter.ConvertSchedule(schedule, listScheduleConfig);
                                // The update reuses the media server's own MsUnit UID, so the
                                // existing entry is updated.
                                convertSchedule.MsUnit.UID = ms.MsUnit.UID;
                                RequestObj reqOb = new RequestObj(REQ_TYPE.REDIRECT);
                                MediaServerConfig mediaServerConfigOb = new MediaServerConfig();
                                mediaServerConfigOb.Uuid = mediaServerConfig.Uuid;
                                mediaServerConfigOb.m_nMsCommand = (UInt32)MSCfgCmd.CFG_LAN_CMD_UPD;
                                mediaServerConfigOb.m_nMsSubCommand = (UInt32)MSCfgItemSel.CFG_ITEM_RECORD_SCHEDULE;
                                mediaServerConfigOb.m_strXmlData = XMLSerializeManager.SerializeString(convertSchedule);
                                reqOb.m_lstData.Add(mediaServerConfigOb);

                                // Send MS Schedule Update
                                RequestEx(ref reqOb, MAN_TYPE.DEVMGMT_MAN);
                                bUpdateNeeded = true;
                            }
                        }
                        else
                        {
                            // A media server schedule with no matching RecordSchedule is deleted
                            // by sending its own XML back with CFG_LAN_CMD_DEL.
                            LogManager.OutputDebugString(LOG_LEVEL.DEBG, this, String.Format("DELETE_SCHEDULE  MediaServerUID({0}) MS[GUID({1}), Revision({2})]",
                                mediaServerConfig.Uuid,
                                ms.GUID,
                                ms.RevisionNumber));

                            //Delete
                            RequestObj reqOb = new RequestObj(REQ_TYPE.REDIRECT);
                            MediaServerConfig mediaServerConfigOb = new MediaServerConfig();
                            mediaServerConfigOb.Uuid = mediaServerConfig.Uuid;
                            mediaServerConfigOb.m_nMsCommand = (UInt32)MSCfgCmd.CFG_LAN_CMD_DEL;
                            mediaServerConfigOb.m_nMsSubCommand = (UInt32)MSCfgItemSel.CFG_ITEM_RECORD_SCHEDULE;
                            mediaServerConfigOb.m_strXmlData = XMLSerializeManager.SerializeString(ms);
                            reqOb.m_lstData.Add(mediaServerConfigOb);

                            // Send MS Schedule Update
                            RequestEx(ref reqOb, MAN_TYPE.DEVMGMT_MAN);
                            bUpdateNeeded = true;
                        }
                    }
                }
            }
            #endregion


            // Holidays are sent again only after at least one add, update or delete. They are
            // built from the same ScheduleInfo list and sent as a SET.
            if (bUpdateNeeded)
            {
                List<Holiday> holidayList = MediaServerConverter.ConvertHoliday(listScheduleConfig);
                ObjectList objList = new ObjectList();
                objList.Holiday = holidayList.ToArray();

                RequestObj reqOb = new RequestObj(REQ_TYPE.REDIRECT);
                MediaServerConfig mediaServerConfigOb = new MediaServerConfig();
                mediaServerConfigOb.Uuid = mediaServerConfig.Uuid;
                mediaServerConfigOb.m_nMsCommand = (UInt32)MSCfgCmd.CFG_LAN_CMD_SET;		// Command Type
                mediaServerConfigOb.m_nMsSubCommand = (UInt32)MSCfgItemSel.CFG_ITEM_HOLIDAY;				// SubCommand Type
                mediaServerConfigOb.m_strXmlData = XMLSerializeManager.SerializeString(objList);
                reqOb.m_lstData.Add(mediaServerConfigOb);
                // Send MS Schedule Update
                RequestEx(ref reqOb, MAN_TYPE.DEVMGMT_MAN);
            }

            return 0;
        }

        #endregion



        #region Analytics Management Section  Revision 1.4.

        /// <summary>
        /// Forwards monitoring events with a non-empty data list to IFSM_SERV_MAN. A null or empty
        /// list returns 0 and sends nothing.
        /// </summary>
        private int Evt_MonitoringInfo(EventObj EvtObj)
        {
            if (null != EvtObj.m_lstData && EvtObj.m_lstData.Count > 0)
                return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
            else
                return 0;
        }

        /// <summary>
        /// Forwards DVR SNMP events to IFSM_SERV_MAN by the same non-empty rule.
        /// </summary>
        private int Evt_DvrSnmpInfo(EventObj EvtObj)
        {
            if (null != EvtObj.m_lstData && EvtObj.m_lstData.Count > 0)
				return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
            else
                return 0;
        }

        /// <summary>
        /// Forwards NVR SNMP events to IFSM_SERV_MAN by the same non-empty rule.
        /// </summary>
        private int Evt_NvrSnmpInfo(EventObj EvtObj)
        {
			if (null != EvtObj.m_lstData && EvtObj.m_lstData.Count > 0)
                return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.IFSM_SERV_MAN });
            else
                return 0;
        }

        #endregion
    }

}
