/*
 * Handles device-management replies and camera registration events for the system manager. Replies
 * go through a two-pass pattern: on the first pass (m_nParam 0) the reply is checked and the data
 * store is updated, then m_nParam is set to 1 and the reply is sent back to the DEVICE manager; on
 * the second pass it is answered to the requester with OnResponseEx. Channel, recorder and entity
 * objects in m_lstData are merged into m_DataCenter. The resulting changes are split into
 * UPDATE_RECORDER events for GLOBAL and UPDATE_CHANNEL events for DEVICE. Device creation also
 * triggers follow-up version, video-profile, schedule and license requests.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Timers;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using DataCenterLib;
using LogLib;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        /// <summary>
        /// Stores the registered recorders, channels and entities in the data center, then forwards
        /// the event to GLOBAL and returns that call's result; when m_nParam2 is 3 it first raises
        /// an ADD_CHANNEL event to DEVICE carrying the same object list.
        /// </summary>
        private int Evt_RegisterCamera(EventObj EvtObj)
        {
            // FindAll builds a new list without null entries and it replaces the event's list, so
            // the loop below and both forwarded events see only non-null objects.
            EvtObj.m_lstData = EvtObj.m_lstData.FindAll(obj => obj != null);

            foreach (var baseobj in EvtObj.m_lstData)
            {
                if (baseobj.DataType == DATA_TYPE.RECORDER || baseobj.DataType == DATA_TYPE.CHANNEL)
                {
                    // The stored copy is looked up only to carry its CreateTime onto the incoming
                    // object, so the update below does not overwrite the creation time with the
                    // value the device sent.
                    var ch = m_DataCenter.GetChannel((baseobj as BaseUnit).Uuid);

                    (baseobj as BaseUnit).CreateTime = ch.CreateTime;
                    m_DataCenter.UpdateChannel(baseobj as BaseUnit);
                }
                else if(baseobj.DataType == DATA_TYPE.ENTITY)
                {
                    // Entities take a separate update path; objects of any other DataType are
                    // forwarded unchanged without touching the data center.
                    m_DataCenter.UpdateEntity(baseobj as BaseEntity);
                }
            }

            if (EvtObj.m_nParam2 == 3)
            {
                // The ADD_CHANNEL event shares the same list instance as EvtObj, so DEVICE and
                // GLOBAL receive the same objects.
                var evt = new EventObj(EVENT_TYPE.ADD_CHANNEL, SUB_EVENT_TYPE.ADD_CHANNEL);
                evt.m_lstData = EvtObj.m_lstData;
                OnEventEx(evt, new List<MAN_TYPE>() { MAN_TYPE.DEVICE });
            }
            return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
        }

        /// <summary>
        /// Dispatches a device reply by command: REQ_MANAGE_DEVICE (add or other updates), the
        /// delete/upgrade/restart/clear group, and REQ_CREATE_DEVICE. First-pass branches return
        /// the result of re-sending the request; other paths return nRet, which stays 0 unless
        /// OnResponseEx is called.
        /// </summary>
        private int Res_DeviceConnect(RequestObj ResObj)
        {
            int nRet = 0;

            // eManType is read here but none of the branches below use it.
            var eManType = ResObj.PeekLastManType();
            if (ResObj.m_nCommand == REQ_TYPE.REQ_MANAGE_DEVICE)
            {
                // ADD_DEVICE runs in two passes: the first validates the recorder and prepares
                // cameras, and the second, after DEVICE has handled it, writes everything into the
                // data center.
                if (ResObj.m_nSubCommand == SUB_REQ_TYPE.ADD_DEVICE)
                {
                    // 디바이스 추가 처리가 성공인 경우
                    if (ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS)
                    {
                        // m_nParam is 0 only when the reply first arrives; it is set to 1 before
                        // the reply is sent back to DEVICE, so the returning copy skips this
                        // block.
                        if (ResObj.m_nParam == 0)	// 첫번째 요청인 경우
                        {
                            // A new recorder whose MAC address matches any recorder already stored
                            // is rejected, for example a second recorder reporting the same MAC as
                            // an existing one.
                            bool bIsDuplicated = false;

                            // MAC 주소 중복 체크
                            var RecObj = ResObj.m_lstData.Find(obj => obj.DataType == DATA_TYPE.RECORDER) as Recorder;
                            if (RecObj != null)
                            {
                                // A null recorder list is treated as "no duplicates".
                                var lstRec = m_DataCenter.GetAllRecorderList();

                                if (lstRec != null)
                                {
                                    foreach (Recorder obj in lstRec)
                                    {
                                        // Compares only the MAC string; the first match ends the
                                        // scan.
                                        if (RecObj.NetInfo.m_strMacAddress == obj.NetInfo.m_strMacAddress)
                                        {
                                            bIsDuplicated = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A reply without a recorder object is logged here and then
                                // rejected below with RESCODE_1029.
                                LogManager.OutputDebugString(LogLib.LogManager.ERROR, this, string.Format(
                                    "[ERROR] [CMD({0}/{1}) SEQ({2})] ReqMan({3})) ResCode({4}) - NO COMPONENT OBJECT",
                                    ResObj.m_nCommand,
                                    ResObj.m_nSubCommand,
                                    ResObj.m_nSeqID,
                                    ResObj.PeekLastManType(),
                                    ResObj.m_nResCode));
                            }


                            // Both rejection cases answer the requester with the error code and
                            // then ask STORAGE to remove the device objects that were part of this
                            // add.
                            if (bIsDuplicated || RecObj == null)
                            {
                                if (bIsDuplicated)
                                {
                                    // The duplicate check takes priority over the missing-recorder
                                    // check, although only one of them can be true because a
                                    // missing recorder skips the scan.
                                    ResObj.m_nResCode = RES_CODE.RESCODE_257_ALREADY_EXIST;
                                }
                                else
                                {
                                    ResObj.m_nResCode = RES_CODE.RESCODE_1029_NO_COMPONENT_OBJECT;
                                }

                                LogManager.OutputDebugString(LogLib.LogManager.ERROR, this, string.Format(
                                                     "[ERROR] [CMD({0}/{1}) SEQ({2})] ReqMan({3})) ResCode({4})",
                                                     ResObj.m_nCommand,
                                                     ResObj.m_nSubCommand,
                                                     ResObj.m_nSeqID,
                                                     ResObj.PeekLastManType(),
                                                     ResObj.m_nResCode));
                                // The requester receives the error before the removal request goes
                                // out; the method then returns the removal request's result
                                // instead of the response result.
                                OnResponseEx(ResObj);

                                RequestObj reqSend = new RequestObj(REQ_TYPE.REQ_MANAGE_DEVICE, SUB_REQ_TYPE.REMOVE_DEVICE);
                                // The removal is a new request with its own sequence id but the
                                // same data list as the failed add.
                                reqSend.m_nSeqID = GetNextSeqID();
                                reqSend.m_lstData = ResObj.m_lstData;
                                
                                return RequestEx(ref reqSend, MAN_TYPE.STORAGE);
                            }

                            // Selects every camera channel in the reply so that default video
                            // profiles are set before the second pass.
                            var lstColdStartNewCam = ResObj.m_lstData.FindAll(obj => obj.DataType == DATA_TYPE.CHANNEL && (obj as BaseChannel).ChannelType == CHANNEL_TYPE.CAMERA);
                            foreach (var chObj in lstColdStartNewCam)
                            {
                                // This exact type comparison skips subclasses of CameraEx as well
                                // as plain cameras.
                                if (chObj.GetType() == typeof(CameraEx))
                                {
                                    var cam = (CameraEx)chObj;
                                    // The update flag from SetDefaultVideoProfile is not used on
                                    // this pass; the changed camera travels on in the reply's
                                    // list.
                                    bool isNeedUpdate = false;

                                    SetDefaultVideoProfile(ref cam, out isNeedUpdate);
                                }
                            }

                            // Marks the reply as already validated and sends it back to DEVICE;
                            // the second pass returns to this method with m_nParam 1.
                            ResObj.m_nParam = 1;
                            return RequestEx(ref ResObj, MAN_TYPE.DEVICE);
                        }

                        // 채널 추가
                        List<BaseUnit> lstCh = new List<BaseUnit>();
                        // Second pass: recorders and channels go into one list and entities into
                        // another; objects of other types are left out of the store but stay in
                        // the reply.
                        List<BaseEntity> lstEntity = new List<BaseEntity>();
                        foreach (BaseObj obj in ResObj.m_lstData)
                        {
                            if (obj.DataType == DATA_TYPE.RECORDER || obj.DataType == DATA_TYPE.CHANNEL)
                            {
                                lstCh.Add(obj as BaseUnit);
                            }
                            else if (obj.DataType == DATA_TYPE.ENTITY)
                            {
                                lstEntity.Add(obj as BaseEntity);
                            }
                        }

                        // Channels are added before entities, and the requester is answered only
                        // after both are stored.
                        m_DataCenter.AddChannels(ref lstCh);
                        m_DataCenter.AddEntities(ref lstEntity);

                        nRet = OnResponseEx(ResObj);
                    }
                    else	// 디바이스 추가 처리가 실패인 경우
                    {
                        // On a failed add, a known first object is removed together with its
                        // sub-channels; this reads m_lstData[0], so the list must not be empty
                        // here.
                        if (ResObj.m_lstData[0].Uuid != Guid.Empty)
                        {
                            m_DataCenter.DeleteChannelWithSubChannels(ResObj.m_lstData[0].Uuid);
                        }
                        else
                        {
                            m_DataCenter.DeleteChannel(Guid.Empty);
                        }

                        // As with a rejected first pass, STORAGE is also asked to remove the
                        // device, and then the requester receives the failure code.
                        var reqDeviceConnect = new RequestObj(REQ_TYPE.REQ_MANAGE_DEVICE, SUB_REQ_TYPE.REMOVE_DEVICE);
                        reqDeviceConnect.m_nSeqID = GetNextSeqID();
                        reqDeviceConnect.m_lstData = ResObj.m_lstData;
                        RequestEx(ref reqDeviceConnect, MAN_TYPE.STORAGE);

                        nRet = OnResponseEx(ResObj);
                    }
                }
                else
                {
                    // Any other REQ_MANAGE_DEVICE sub-command merges the returned objects into the
                    // store and collects the ones that changed into a recorder event and a channel
                    // event.
                    var evtRecorder = new EventObj(EVENT_TYPE.UPDATE_RECORDER);
                    var evtChannel = new EventObj(EVENT_TYPE.UPDATE_CHANNEL);

                    // Both events are keyed by the recorder's Uuid when the reply contains a
                    // recorder; otherwise they keep their default Uuid.
                    var recInfo = ResObj.m_lstData.Find(obj => obj.DataType == DATA_TYPE.RECORDER) as BaseComponent;
                    var lstEventData = new List<BaseUnit>();

                    if (recInfo != null)
                    {
                        evtRecorder.m_Uuid = recInfo.Uuid;
                        evtChannel.m_Uuid = recInfo.Uuid;
                    }

                    foreach (var obj in ResObj.m_lstData)
                    {
                        // 변경, 추가된 채널들을 리스트에 추가
                        bool isRecUpdated  = false;
                        // Both flags are declared inside the loop, so each object is judged only
                        // by its own update.
                        bool isChUpdated = false;

                        if (obj.DataType == DATA_TYPE.CHANNEL || obj.DataType == DATA_TYPE.RECORDER)
                        {
                            var channelOrigin = m_DataCenter.GetChannel((obj as BaseUnit).Uuid);

                            // Objects the data center does not already hold are skipped; this path
                            // only updates and never adds.
                            if (channelOrigin == null)
                                continue;

                            BaseUnit channelObj = (BaseUnit)obj;

                            // The incoming object is combined with the stored copy before it is
                            // saved, so values kept only on the stored side are not lost.
                            m_DataCenter.CopyChannelWithoutClientData(channelOrigin, channelObj);

                            if (channelObj.ChannelType == CHANNEL_TYPE.CAMERA)
                            {
                                CameraEx camExInfo = (CameraEx)channelObj;

                                // Default video profiles are checked only on success; a profile
                                // change counts as a recorder-level change, so the camera goes
                                // into the UPDATE_RECORDER event.
                                if(ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS)
                                {
                                    bool isNeedUpdate = false;
                                    SetDefaultVideoProfile(ref camExInfo, out isNeedUpdate);

                                    if (isNeedUpdate)
                                    {
                                        isRecUpdated = true;
                                    }
                                }
                            }

                            bool isRecNeedUpdate = false;
                            bool isChNeedUpdate = false;

                            // UpdateChannel reports through two flags whether the change affects
                            // the recorder, the channel, or both; one object can land in both
                            // events.
                            m_DataCenter.UpdateChannel(obj as BaseUnit, out isRecNeedUpdate, out isChNeedUpdate);

                            if (isRecNeedUpdate)
                            {
                                isRecUpdated = true;
                            }

                            if (isChNeedUpdate)
                            {
                                isChUpdated = true;
                            }

                        }
                        else if (obj.DataType == DATA_TYPE.ENTITY)
                        {
                            // Like channels, entities unknown to the data center are skipped.
                            if(m_DataCenter.GetEntity((obj as BaseEntity).Uuid) == null)
                                continue;

                            bool isRecUpdated1 = false;
                            bool isChUpdated1 = false;

                            // Entity flags are merged into the same per-object flags, so entities
                            // are routed to the same two events.
                            m_DataCenter.UpdateEntity(obj as BaseEntity, out isRecUpdated1, out isChUpdated1);  // DB에 Entity정보 업데이트 이후 EventObj 리스트에 추가

                            if (isRecUpdated1)
                            {
                                isRecUpdated = true;
                            }

                            if (isChUpdated1)
                            {
                                isChUpdated = true;
                            }
                        }

                        if (isRecUpdated)
                        {
                            evtRecorder.m_lstData.Add(obj);
                        }

                        if (isChUpdated)
                        {
                            evtChannel.m_lstData.Add(obj);
                        }
                    }

                    // The requester is answered before any event is raised, and it is answered
                    // whether or not the reply succeeded.
                    nRet = OnResponseEx(ResObj);

                    // Change events are raised only for successful replies; on failure the store
                    // has still been updated above, but nothing is announced.
                    if (ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS)
                    {
                        var evtUpdateChannelList = new EventObj(EVENT_TYPE.UPDATE_CHANNEL_LIST);
                        if (ResObj.m_lstData.Count > 0)
                        {
                            // The list event is keyed by the first object's Uuid and carries every
                            // returned object, including ones skipped above as unknown.
                            evtUpdateChannelList.m_Uuid = ((ResObj.m_lstData[0])as BaseUnit).Uuid;
                            for (int index = 0; index < ResObj.m_lstData.Count; index++)
                            {
                                evtUpdateChannelList.m_lstData.Add(ResObj.m_lstData[index]);
                            }
                            // The list update is announced through NotifyEventWithoutOwner and
                            // also passed to GLOBAL through OnEventEx.
                            NotifyEventWithoutOwner(evtUpdateChannelList, MAN_TYPE.GLOBAL, MAN_TYPE.ACTION);
                            OnEventEx(evtUpdateChannelList, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
                        }

                        if (evtRecorder.m_lstData.Count > 0)
                        {
                            LogManager.OutputDebugString(LogLib.LogManager.INFORM, this, string.Format(
                                                 "[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => SM_MAN",
                                                 evtRecorder.m_nCommand,
                                                 evtRecorder.m_nSubCommand,
                                                 ResObj.m_nSeqID,
                                                 evtRecorder.m_lstData.Count));

                            // Recorder-level changes go to GLOBAL; channel-level changes below go
                            // to DEVICE.
                            this.OnEventEx(evtRecorder, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });                             
                        }

                        if (evtChannel.m_lstData.Count > 0)
                        {
                            LogManager.OutputDebugString(LogLib.LogManager.INFORM, this, string.Format(
                                                 "[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => CONSOLE_MAN",
                                                 evtChannel.m_nCommand,
                                                 evtChannel.m_nSubCommand,
                                                 ResObj.m_nSeqID,
                                                 evtChannel.m_lstData.Count));

                            this.OnEventEx(evtChannel, new List<MAN_TYPE>() { MAN_TYPE.DEVICE });
                        }
                    }
                }
            }
            else if (ResObj.m_nCommand == REQ_TYPE.REQ_DELETE_DEVICE && ResObj.m_nSubCommand == SUB_REQ_TYPE.REMOVE_DEVICE ||
                     ResObj.m_nCommand == REQ_TYPE.REQ_UPGRADE_DEVICE ||
                     ResObj.m_nCommand == REQ_TYPE.REQ_RESTART_DEVICE ||
                     ResObj.m_nCommand == REQ_TYPE.REQ_CONTROL_DEVICE && ResObj.m_nSubCommand == SUB_REQ_TYPE.CLEAR_DEVICE)
            {
                // First pass for delete, upgrade, restart and clear: the store is updated and
                // events are raised here, and the reply is normally sent back to DEVICE with
                // m_nParam set to 1.
                if (ResObj.m_nParam == 0)
                {
                    bool isRecUpdated = false;
                    // isChUpdated is declared outside the loop and only set to true, so once one
                    // object has a channel-level change it stays true for the following objects;
                    // isRecUpdated is reset for each object below.
                    bool isChUpdated = false;
                    var evtRecorder = new EventObj(EVENT_TYPE.UPDATE_RECORDER);
                    var evtChannel = new EventObj(EVENT_TYPE.UPDATE_CHANNEL);

                    if (ResObj.m_lstData.Count > 0)
                    {
                        // Both events use the first object's Uuid, on the assumption that the list
                        // starts with the device unit.
                        evtRecorder.m_Uuid = ((ResObj.m_lstData[0])as BaseUnit).Uuid;
                        evtChannel.m_Uuid = ((ResObj.m_lstData[0])as BaseUnit).Uuid;
                    }

                    foreach (var obj in ResObj.m_lstData)
                    {
                        isRecUpdated = false;

                        if (obj.DataType == DATA_TYPE.RECORDER)
                        {
                            var channelOrigin = m_DataCenter.GetChannel((obj as BaseUnit).Uuid);

                            // A recorder whose status changed between the stored copy and the
                            // reply raises CONNECT_RECORDER or DISCONNECT_RECORDER to GLOBAL; any
                            // other status change raises neither.
                            if (channelOrigin.Status != (obj as BaseUnit).Status)
                            {
                                if ((obj as BaseUnit).Status == ENTITY_STATUS.CONNECTED)
                                {
                                    EventObj evtRecorderConnect = new EventObj(EVENT_TYPE.CONNECT_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                                    evtRecorderConnect.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                                    evtRecorderConnect.m_lstData = ResObj.m_lstData;

                                    OnEventEx(evtRecorderConnect, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
                                }
                                else if ((obj as BaseUnit).Status == ENTITY_STATUS.DISCONNECTED)
                                {
                                    EventObj evtRecorderConnect = new EventObj(EVENT_TYPE.DISCONNECT_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                                    evtRecorderConnect.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                                    evtRecorderConnect.m_lstData = ResObj.m_lstData;

                                    OnEventEx(evtRecorderConnect, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
                                }
                            }

                            // For CLEAR_DEVICE, the MAC address and the OID temp parameter from
                            // the reply are written onto the stored recorder before the merge, so
                            // these device-reported values replace the stored ones.
                            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CLEAR_DEVICE)
                            {
                                if (obj.DataType == DATA_TYPE.RECORDER)
                                {
                                    (channelOrigin as Recorder).NetInfo.m_strMacAddress = (obj as Recorder).NetInfo.m_strMacAddress;
                                }
                                // Indexing m_lstTempParam by OID requires the reply object to
                                // carry that key.
                                channelOrigin.m_lstTempParam[TEMP_PARAM_KEY.OID] = ((BaseUnit)obj).m_lstTempParam[TEMP_PARAM_KEY.OID];
                            }
                            m_DataCenter.CopyChannelWithoutClientData(channelOrigin, obj as BaseUnit);

                            bool isRecNeedUpdate = false;
                            bool isChNeedUpdate = false;

                            m_DataCenter.UpdateChannel(obj as BaseUnit, out isRecNeedUpdate, out isChNeedUpdate);

                            if (isRecNeedUpdate)
                            {
                                isRecUpdated = true;
                            }

                            if (isChNeedUpdate)
                            {
                                isChUpdated = true;
                            }
                        }
                        else if (obj.DataType == DATA_TYPE.CHANNEL)
                        {
                            // For a channel, the stored copy is merged first; the camera handling
                            // below then works on the incoming object.
                            var channelOrigin = m_DataCenter.GetChannel((obj as BaseUnit).Uuid);

                            m_DataCenter.CopyChannelWithoutClientData(channelOrigin, obj as BaseUnit);

                            if (obj.DataType == DATA_TYPE.CHANNEL)
                            {
                                if ((obj as BaseChannel).ChannelType == CHANNEL_TYPE.CAMERA)
                                {
                                    CameraEx camExInfo = (CameraEx)obj;

                                    // CLEAR_DEVICE copies the camera's MAC address and OID onto
                                    // the stored channel, in the same way as for recorders.
                                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CLEAR_DEVICE)
                                    {
                                        (channelOrigin as Camera).NetInfo.m_strMacAddress = camExInfo.NetInfo.m_strMacAddress;
                                        channelOrigin.m_lstTempParam[TEMP_PARAM_KEY.OID] = ((BaseUnit)obj).m_lstTempParam[TEMP_PARAM_KEY.OID];
                                    }

                                    // Only cameras without the AUTO_CONTROL capability bit get
                                    // default profiles; the out parameter writes directly into
                                    // isRecUpdated, replacing its per-object value.
                                    if (((long)camExInfo.Capability & (long)CapabilityFlag.AUTO_CONTROL) != (long)CapabilityFlag.AUTO_CONTROL)
                                    {
                                        SetDefaultVideoProfile(ref camExInfo, out isRecUpdated);
                                    }
                                }
                            }

                            // When both flags are already set, the channel is saved without asking
                            // for change flags; otherwise the flags from UpdateChannel are folded
                            // in.
                            if (isRecUpdated && isChUpdated != false)
                            {
                                m_DataCenter.UpdateChannel((obj as BaseUnit));
                            }
                            else
                            {
                                bool isRecNeedUpdate = false;
                                bool isChNeedUpdate = false;

                                m_DataCenter.UpdateChannel((obj as BaseUnit), out isRecNeedUpdate, out isChNeedUpdate); // DB에 Channel정보 업데이트 이후 EventObj 리스트에 추가

                                if (isRecNeedUpdate)
                                {
                                    isRecUpdated = true;
                                }

                                if (isChNeedUpdate)
                                {
                                    isChUpdated = true;
                                }
                            }
                        }
                        else if (obj.DataType == DATA_TYPE.ENTITY)
                        {
                            bool isRecNeedUpdate = false;
                            bool isChNeedUpdate = false;

                            // Entity updates add their recorder and channel flags the same way as
                            // channels.
                            m_DataCenter.UpdateEntity(obj as BaseEntity, out isRecNeedUpdate, out isChNeedUpdate);

                            if (isRecNeedUpdate)
                            {
                                isRecUpdated = true;
                            }

                            if (isChNeedUpdate)
                            {
                                isChUpdated = true;
                            }

                        }

                        // An object with a recorder-level change goes to the UPDATE_RECORDER
                        // event, and one with a channel-level change goes to UPDATE_CHANNEL; an
                        // object can be in both.
                        if (isRecUpdated)
                        {
                            evtRecorder.m_lstData.Add(obj);
                        }

                        if (isChUpdated)
                        {
                            evtChannel.m_lstData.Add(obj);
                        }
                    }

                    // Device 명령을 처음 보낼 때
                    if (evtRecorder.m_lstData.Count > 0)
                    {
                        LogManager.OutputDebugString(LogLib.LogManager.INFORM, this, string.Format(
                                            "[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => SM_MAN",
                                            evtRecorder.m_nCommand,
                                            evtRecorder.m_nSubCommand,
                                            ResObj.m_nSeqID,
                                            evtRecorder.m_lstData.Count));

                        OnEventEx(evtRecorder, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
                    }

                    if (evtChannel.m_lstData.Count > 0)
                    {
                        LogManager.OutputDebugString(LogLib.LogManager.INFORM, this, string.Format(
                                            "[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => CONSOLE_MAN",
                                            evtChannel.m_nCommand,
                                            evtChannel.m_nSubCommand,
                                            ResObj.m_nSeqID,
                                            evtChannel.m_lstData.Count));

                        OnEventEx(evtChannel, new List<MAN_TYPE>() { MAN_TYPE.DEVICE });
                    }



                    // 다른 MAN으로 Recoder Device Handling을 위한 Update명령 전송
                    if (ResObj.m_nCommand != REQ_TYPE.REQ_RESTART_DEVICE || ResObj.m_nSubCommand == SUB_REQ_TYPE.CLEAR_DEVICE)
                    {
                        ResObj.m_nParam = 1;
                        // Returns the re-send's result; the response to the requester waits for
                        // the second pass.
                        return RequestEx(ref ResObj, MAN_TYPE.DEVICE);
                    }

                }

                // Reached on the second pass, or on the first pass of a restart request, and
                // returns OnResponseEx's result in nRet.
                nRet = OnResponseEx(ResObj);

                // A successful restart is announced to GLOBAL as a disconnect followed by a
                // connect of the first object.
                if (ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS && ResObj.m_nCommand == REQ_TYPE.REQ_RESTART_DEVICE)
                {
                    EventObj evtRecorderDisConnect = new EventObj(EVENT_TYPE.DISCONNECT_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                    evtRecorderDisConnect.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                    evtRecorderDisConnect.m_lstData = ResObj.m_lstData;

                    OnEventEx(evtRecorderDisConnect, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
                    // Blocks the calling thread for 300 ms between the two events, so the
                    // disconnect is raised before the connect.
                    Thread.Sleep(300);
                    EventObj evtRecorderConnect = new EventObj(EVENT_TYPE.CONNECT_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                    evtRecorderConnect.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                    evtRecorderConnect.m_lstData = ResObj.m_lstData;

                    OnEventEx(evtRecorderConnect, new List<MAN_TYPE>() { MAN_TYPE.GLOBAL });
                }

                // The recorder notifications below are skipped when OnResponseEx returns the
                // binary-upgrade code.
                if (nRet != (int)RES_CODE.RESCODE_4099_DEVICE_BINARY_UPGRADE)
                {
                    if (ResObj.m_nCommand == REQ_TYPE.REQ_RESTART_DEVICE)
                    {
                        EventObj evtDeviceRestart = new EventObj(EVENT_TYPE.UPDATE_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                        evtDeviceRestart.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                        evtDeviceRestart.m_lstData = ResObj.m_lstData;
                        // The session id travels in m_nParam so listeners can tell which session
                        // the restart or recorder event belongs to.
                        evtDeviceRestart.m_nParam = (int)ResObj.m_nSessID;

                        NotifyEventWithoutOwner(evtDeviceRestart, MAN_TYPE.GLOBAL, MAN_TYPE.UNKNOWN);

                        // A restart first pauses media for the listed objects; the success check
                        // below may then resume it.
                        m_MedProvider.ChangeMediaStatus(ResObj.m_lstData, EVENT_TYPE.PAUSE_MEDIA);
                    }

                    // A success code raises STOP_RECORDER and resumes media; any other code raises
                    // START_RECORDER and pauses media. Both use the first object's Uuid and the
                    // session id.
                    EventObj evt = new EventObj(ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS ? EVENT_TYPE.STOP_RECORDER : EVENT_TYPE.START_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                    evt.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                    evt.m_lstData = ResObj.m_lstData;
                    evt.m_nParam = (int)ResObj.m_nSessID;

                    NotifyEventWithoutOwner(evt, MAN_TYPE.GLOBAL, MAN_TYPE.UNKNOWN);

                    m_MedProvider.ChangeMediaStatus(ResObj.m_lstData, ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS ? EVENT_TYPE.RESUME_MEDIA : EVENT_TYPE.PAUSE_MEDIA);
                }
            }
            else if (ResObj.m_nCommand == REQ_TYPE.REQ_CREATE_DEVICE)
            {
                // Device creation has no second pass; follow-up requests are sent here and the
                // method returns 0, because nRet is never set in this branch.
                if (ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS)
                {
                    Thread.Sleep(5);

                    // On success, STORAGE is asked for the version information of the first object
                    // in the list.
                    RequestObj reqObj = new RequestObj(REQ_TYPE.REQ_GET_VERSION_INFO);
                    reqObj.m_lstData.Add(ResObj.m_lstData[0] as BaseUnit);
                    RequestEx(ref reqObj, MAN_TYPE.STORAGE);

                    // A recording server with the RECORDER_NVR_INFO capability bit gets a single
                    // request covering all its video; any other device gets one video request for
                    // each profile of each camera.
                    if (IsRecordingServer(ResObj.m_lstData[0] as BaseUnit) && ((long)(ResObj.m_lstData[0] as BaseUnit).Capability & (long)CapabilityFlag.RECORDER_NVR_INFO) == (long)CapabilityFlag.RECORDER_NVR_INFO) //request basic info
                    {
                        RequestAllVideoInfo((ResObj.m_lstData[0] as BaseObj).Uuid);
                    }
                    else
                    {
                        var lstCamEx = ResObj.m_lstData.FindAll(obj => obj.DataType == DATA_TYPE.CHANNEL && (obj as BaseUnit).ChannelType == CHANNEL_TYPE.CAMERA);

                        // The foreach casts each selected camera to CameraEx.
                        foreach (CameraEx camExInfo in lstCamEx)
                        {
                            var lstVProfileInfo = camExInfo.GetAllVideoProfileInfos();

                            if (lstVProfileInfo != null)
                            {
                                foreach (VideoProfileInfo videoProfileInfo in lstVProfileInfo)
                                {
                                    RequestVideoInfo(videoProfileInfo.m_nCamUuid, videoProfileInfo);
                                }
                            }
                        }
                    }
                }

                // For recording servers, the device license is updated with the success result; on
                // success the server also receives the event discard duration from the management
                // server, when one is stored, and a schedule request.
                if (IsRecordingServer(ResObj.m_lstData[0] as BaseUnit))
                {
                    // 방송 녹화 서버(RecordingServerProxy) 생성 시 Transcoding그룹 확정 시간 설정
                    if (ResObj.m_nResCode == RES_CODE.RESCODE_0_SUCCESS)
                    {
                        ManagementServer msInfo = m_DataCenter.GetManagementServer();
                        if (msInfo != null)
                        {
                            Req_UpdateMediaServerEventDiscardDuration((ResObj.m_lstData[0] as BaseComponent).Uuid, (uint)msInfo.m_nEventDiscardDuration);
                        }

                        Req_GetMediaServerSchedule((ResObj.m_lstData[0] as BaseComponent).Uuid);

                        UpdateDeviceLicense((ResObj.m_lstData[0] as BaseComponent), true);
                    }
                    else
                    {
                        UpdateDeviceLicense((ResObj.m_lstData[0] as BaseComponent), false);
                    }
                }

                // A passive add is reported to DEVICE as a recorder connect, and a CONNECT_DEVICE
                // request for the first object goes to GLOBAL, whether or not creation succeeded.
                if (ResObj.m_nSubCommand == SUB_REQ_TYPE.ADD_DEVICE_PASIVE)
                {
                    var evt = new EventObj(EVENT_TYPE.CONNECT_RECORDER, SUB_EVENT_TYPE.CONSOLE);
                    evt.m_Uuid = (ResObj.m_lstData[0] as BaseUnit).Uuid;
                    evt.m_lstData = ResObj.m_lstData;

                    OnEventEx(evt, new List<MAN_TYPE>() { MAN_TYPE.DEVICE });
                    var req = new RequestObj(REQ_TYPE.REQ_MANAGE_DEVICE, SUB_REQ_TYPE.CONNECT_DEVICE);
                    req.m_lstData.Add(ResObj.m_lstData[0]);
                    RequestEx(ref req, MAN_TYPE.GLOBAL);
                }

                return nRet;

            }

            // Commands that match no branch also return 0.
            return nRet;
        }

        /// <summary>
        /// Requests current video settings for one camera profile, but only for exactly typed
        /// VideoProfileInfo objects and cameras whose CONNECTED status bit is set. Profiles without
        /// AUTO_CONTROL are sent to STORAGE, while ONVIF Profile S profiles are answered locally
        /// from cached codec data.
        /// </summary>
        private void RequestVideoInfo(Guid camChannelUuid, VideoProfileInfo videoProfileInfo)
        {
            if (videoProfileInfo.GetType() != typeof(VideoProfileInfo))
                return;

            // The stored channel is cast to CameraEx; if the uuid is unknown the lookup gives null
            // and the status check below stops the request.
            var cam = (CameraEx)m_DataCenter.GetChannel(camChannelUuid);

            if (cam != null && ((long)cam.Status & (long)ENTITY_STATUS.CONNECTED) == (long)ENTITY_STATUS.CONNECTED)
            {
                RequestObj reqObject = new RequestObj(REQ_TYPE.REQ_GET_DATA, SUB_REQ_TYPE.GET_VIDEO);

                VideoInfo videoInfo = new VideoInfo();
                videoInfo.Uuid = cam.Uuid;
                videoInfo.m_nProfile = videoProfileInfo.m_nProfile;
                reqObject.m_nSeqID = CommUtil.GetNextSeqID();
                reqObject.m_lstData.Add(videoInfo);

                // For a profile without AUTO_CONTROL, the request goes to STORAGE only if the
                // camera reports at least one real-time status capability (bitrate, frame rate or
                // resolution); otherwise nothing is sent.
                if (((long)videoProfileInfo.Capability & (long)CapabilityFlag.AUTO_CONTROL) != (long)CapabilityFlag.AUTO_CONTROL)
                {
                    if (((long)cam.Capability & (long)CapabilityFlag.REAL_STATUS_BITRATE) == (long)CapabilityFlag.REAL_STATUS_BITRATE ||
                        ((long)cam.Capability & (long)CapabilityFlag.REAL_STATUS_FRAMERATE) == (long)CapabilityFlag.REAL_STATUS_FRAMERATE ||
                        ((long)cam.Capability & (long)CapabilityFlag.REAL_STATUS_RESOLUTION) == (long)CapabilityFlag.REAL_STATUS_RESOLUTION)
                    {
                        RequestEx(ref reqObject, MAN_TYPE.STORAGE);
                    }
                }
                else
                {
                    // This is an equality test rather than a bit test, so it matches only when
                    // ONVIF_PROFILE_S is the profile's only capability value.
                    if ((long)videoProfileInfo.Capability == (long)CapabilityFlag.ONVIF_PROFILE_S)
                    {
                        videoInfo.m_nProfile = videoProfileInfo.m_nProfile;
                        // Fills the request's video data from the profile's cached codec list,
                        // count and current codec, then hands it straight to Res_GetObject as if
                        // it were a reply, without contacting a device.
                        videoInfo.m_lstCodecInfo = videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo;
                        videoInfo.m_nCodecCount = videoProfileInfo.m_VideoGetInfo.m_nCodecCount;
                        videoInfo.m_nCurrentCodecID = videoProfileInfo.m_VideoGetInfo.m_nCurrentCodecID;
                        Res_GetObject(reqObject);
                    }
                }
            }
        }

        /// <summary>
        /// Sends an UPDATE_DEVICE_ACTIVE request for one unit to STORAGE, subject to the status,
        /// capability and type checks below.
        /// </summary>
        private void RequestAllVideoInfo(Guid uuid)
        {
            BaseUnit bsInfo = m_DataCenter.GetChannel(uuid);

            if (bsInfo == null)
                return;

            // Stops when the CONNECTED status bit is set, so the request goes out only for units
            // whose status lacks that bit.
            if (((long)bsInfo.Status & (long)ENTITY_STATUS.CONNECTED) == (long)ENTITY_STATUS.CONNECTED)
                return;
            // Also requires the RECORDER_ONE_TIME_MEDIA_LIST capability bit.
            if (((long)bsInfo.Capability & (long)CapabilityFlag.RECORDER_ONE_TIME_MEDIA_LIST) != (long)CapabilityFlag.RECORDER_ONE_TIME_MEDIA_LIST)
                return;
            // Because && binds tighter than ||, this accepts any camera, or a recorder whose
            // RecorderType is STREAM_SERVICE; other recorder types are skipped.
            if (bsInfo.ChannelType == CHANNEL_TYPE.CAMERA || bsInfo.ChannelType == CHANNEL_TYPE.RECORDER && (bsInfo as Recorder).RecorderType == RECORDER_TYPE.STREAM_SERVICE)
            {
                RequestObj reqObj = new RequestObj(REQ_TYPE.REQ_UPDATE_DEVICE, SUB_REQ_TYPE.UPDATE_DEVICE_ACTIVE);
                reqObj.m_nSeqID = CommUtil.GetNextSeqID();
                reqObj.m_lstData.Add(bsInfo);
                
                RequestEx(ref reqObj, MAN_TYPE.STORAGE);
            }
        }
    }
}
