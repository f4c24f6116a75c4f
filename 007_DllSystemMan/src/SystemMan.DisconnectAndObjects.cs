/*
 * Keeps the system manager's cached devices, channels and entities in step with device connect,
 * disconnect, add and delete traffic. Each handler matches the incoming BaseObj list against
 * m_DataCenter and sends the results on in three ways: events go to the client and console
 * managers through OnEventEx, requests go to the service manager through RequestEx, and
 * OnResponseEx answers the original requester. A Req_ handler usually rewrites the request's data
 * list before forwarding it, and the matching Res_ handler later reads that rewritten list. For
 * example, Req_DeviceDisConnect puts the cached component at index 0 and appends cameras and
 * entities, which Res_DeviceDisConnect then reads. m_MedProvider is updated on connect, disconnect
 * and removal so it matches the data center.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Management;
using System.ServiceProcess;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using LogLib;
using DataCenterLib;
using ConvertLib;
using XmlLib;
using DllTranscoderWrapper;
using DllDasherWrapper;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        #region Request Event

        /// <summary>
        /// Merges a connection-status event into the data center and splits the items by what
        /// changed: items whose info changed go to the client manager, items whose status changed
        /// go to the console manager, and an item can go to both. Afterwards the unfiltered event
        /// goes to the media provider and to both managers, and follow-up requests are sent based
        /// on the first item. Index 0 is read unconditionally after the loop, so the event must
        /// carry at least one object.
        /// </summary>
        int Evt_DeviceConnect(EventObj EvtObj)
        {
            // Two outgoing events share one event type but are filled from different flags, so
            // clients and the console each get only the items relevant to them.
            EventObj EvtSMObj = new EventObj(EVENT_TYPE.EVT_CONNECT_STATUS);
            EventObj EvtPopObj = new EventObj(EVENT_TYPE.EVT_CONNECT_STATUS);

            foreach (var data in EvtObj.m_lstData)
            {
                bool bChangedData_ClientMan = false;
                bool bChangedData_PopMan = false;
                
                if (data.DataType == DATA_TYPE.CHANNEL || data.DataType == DATA_TYPE.COMPONENT)
                {
                    BaseUnit orgUnit = m_DataCenter.GetChannel(((BaseUnit)data).Uuid);
                    // Objects the data center does not know are skipped here, so they are in
                    // neither filtered event, but they still reach the unfiltered broadcast
                    // further down.
                    if (orgUnit == null) continue; 

                    BaseUnit Unit = (BaseUnit)data;
                    // Runs before UpdateChannel, so the update and its change flags are computed
                    // on the incoming unit after it has been combined with the cached one.
                    m_DataCenter.CopyChannelWithoutClientData(orgUnit, Unit);
                    if (Unit.ChannelType == CHANNEL_TYPE.CAMERA)
                    {
                        DataCenterLib.CameraEx Camera = (DataCenterLib.CameraEx)Unit;

                        // The default video profile is applied only when the event reports
                        // success, and a resulting change counts as an info change for clients.
                        if (EvtObj.m_nResCode == RES_CODE.RES_SUCCESS)
                        {
                            bool bChanged = false;

                            SetDefaultVideoProfile(ref Camera, out bChanged);
                            if (bChanged == true)
                                bChangedData_ClientMan = true;
                        }
                    }
                    
                    bool bInfoChanged = false;
                    bool bStatusChanged = false;

                    // UpdateChannel reports info and status changes separately; the first sets the
                    // client flag and the second sets the console flag.
                    m_DataCenter.UpdateChannel(Unit, out bInfoChanged, out bStatusChanged);
                    if (bInfoChanged == true) bChangedData_ClientMan = true;
                    if (bStatusChanged == true) bChangedData_PopMan = true;


                    // A component that arrives here without the connect bit gets the bit forced
                    // on, on both the incoming and the cached object, and is routed to the
                    // console. For example, if Status lacks STATUS_DEVICE_CONNECT, the AND gives
                    // 0, which is not equal to the flag, so the bit is ORed in.
                    if (Unit.DataType == DATA_TYPE.COMPONENT && ((Int64)Unit.Status & (Int64)ENTITY_STATUS.STATUS_DEVICE_CONNECT) != (Int64)ENTITY_STATUS.STATUS_DEVICE_CONNECT)
                    {
                        LogManager.OutputDebugString(1, this,
                            string.Format("[ERROR] [CMD({0}/{1}), UUID({2})] : DEVICE IS NOT CONNECT STATUS, ADD CONNECT STATUS!!", EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid));

                        Unit.Status |= ENTITY_STATUS.STATUS_DEVICE_CONNECT;
                        orgUnit.Status |= ENTITY_STATUS.STATUS_DEVICE_CONNECT;
                        bChangedData_PopMan = true;
                    }
                }
                else if (data.DataType == DATA_TYPE.ENTITY)
                {
                    // Entities follow the same lookup-then-update pattern, without the video
                    // profile step or the forced connect bit.
                    BaseEntity orgEntity = m_DataCenter.GetEntity(((BaseEntity)data).Uuid);
                    if (orgEntity == null) continue;

                    BaseEntity Entity = (BaseEntity)data;

                    bool bInfoChanged = false;
                    bool bStatusChanged = false;

                    m_DataCenter.UpdateEntity(Entity, out bInfoChanged, out bStatusChanged);
                    if (bInfoChanged == true) bChangedData_ClientMan = true;
                    if (bStatusChanged == true) bChangedData_PopMan = true;
                }

                if (bChangedData_ClientMan == true)
                    EvtSMObj.m_lstData.Add(data);

                if (bChangedData_PopMan == true)
                    EvtPopObj.m_lstData.Add(data);
            }

            if (EvtSMObj.m_lstData.Count > 0)
            {
                LogManager.OutputDebugString(1, this,
                    string.Format("[SEND EVENT] [CMD({0}/{1}), P_UUID({2})] : DATA COUNT({3})) => SM_MAN",
                    EvtSMObj.m_nCommand, EvtSMObj.m_nSubCommand, EvtObj.m_Uuid, EvtSMObj.m_lstData.Count));

                OnEventEx(EvtSMObj, new List<MAN_TYPE>() { MAN_TYPE.CLIENT });
            }

            if (EvtPopObj.m_lstData.Count > 0)
            {
                LogManager.OutputDebugString(1, this,
                    string.Format("[SEND EVENT] [CMD({0}/{1}), P_UUID({2})] : DATA COUNT({3})) => CONSOLE_MAN",
                    EvtPopObj.m_nCommand, EvtPopObj.m_nSubCommand, EvtObj.m_Uuid, EvtPopObj.m_lstData.Count));

                OnEventEx(EvtPopObj, new List<MAN_TYPE>() { MAN_TYPE.CONSOLE });
            }

            // The media provider receives the original, unfiltered event after the data center has
            // been updated.
            m_MedProvider.Evt_DeviceConnect(EvtObj);

            int retVal = 0;

            // The method's return value is the result of this broadcast to client and console; the
            // later requests do not change it. The thread then blocks for 200 ms before the status
            // request.
            retVal = OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.CLIENT, MAN_TYPE.CONSOLE });
            Thread.Sleep(200);

            // Only the first object in the event is asked about, and its status is requested from
            // the service manager.
            RequestObj ReqObj = new RequestObj(REQ_TYPE.GET_OBJECT_STATUS_ALL);
            ReqObj.m_lstData.Add(EvtObj.m_lstData[0]);
            RequestEx(ref ReqObj, MAN_TYPE.SERVICE);

            // The cast to Recorder happens only when IsRecordingServer is true, because &&
            // short-circuits. Both conditions must hold, the server test and the masked Capability
            // bit, to request all video info for that server; otherwise the camera branch runs.
            if (IsRecordingServer((BaseUnit)EvtObj.m_lstData[0]) == true && ((Int64)((Recorder)EvtObj.m_lstData[0]).Capability & 0x40000000000000L) == 0x40000000000000L)
            {
                RequestAllVideoInfo(EvtObj.m_lstData[0].Uuid);
            }
            else
            {
                // Server가 아니라면 등록된 Camera의 Video Info 얻어오기
                // Server는 VMF에서 VideoInfo를 가져오기 때문에 제외
                List<BaseObj> lstCameraObj = EvtObj.m_lstData.FindAll(new Predicate<BaseObj>(
                    obj => obj.DataType == DATA_TYPE.CHANNEL && ((BaseUnit)obj).ChannelType == CHANNEL_TYPE.CAMERA) );
                if (lstCameraObj != null)
                {
                    // Each camera in the event gets one RequestVideoInfo per stored profile. Its
                    // default profile is then recomputed, and if it changes, a separate
                    // EVT_CAMERA_CHANGED event for that one camera goes to clients only.
                    foreach (Camera obj in lstCameraObj)
                    {
                        DataCenterLib.CameraEx Camera = (DataCenterLib.CameraEx)obj;

                        foreach (VideoProfileInfo info in Camera.GetAllVideoProfileInfos())
                        {
                            RequestVideoInfo(Camera.Uuid, info);
                        }

                        bool bChanged = false;
                        SetDefaultVideoProfile(ref Camera, out bChanged);
                        if (bChanged == true)
                        {
                            EventObj EvtObj2 = new EventObj(EVENT_TYPE.EVT_CONNECT_STATUS, SUB_EVENT_TYPE.EVT_CAMERA_CHANGED);
                            EvtObj2.m_Uuid = Camera.Uuid;
                            EvtObj2.m_lstData.Add(Camera);
                            OnEventEx(EvtObj2, new List<MAN_TYPE>() { MAN_TYPE.CLIENT });
                        }
                    }
                }
            }

            // For a recording server, three calls follow: the event discard duration is pushed
            // from the management server (skipped if there is none), the schedule is requested,
            // and the license is updated with true. For any other device, the license is updated
            // with false only when the result code reports not enough licenses; otherwise no
            // license call is made.
            if (IsRecordingServer((BaseUnit)EvtObj.m_lstData[0]) == true)
            {
                ManagementServer server = m_DataCenter.GetManagementServer();
                if (server != null)
                {
                    Req_UpdateMediaServerEventDiscardDuration(((BaseComponent)EvtObj.m_lstData[0]).Uuid, (uint)server.m_nEventDiscardDuration);
                }


                Req_GetMediaServerSchedule(((BaseComponent)EvtObj.m_lstData[0]).Uuid);

                UpdateDeviceLicense((BaseComponent)EvtObj.m_lstData[0], true);
            }
            else if(EvtObj.m_nResCode == RES_CODE.RES_NOT_ENOUGH_AVAILABLE_LICENSE)
                UpdateDeviceLicense((BaseComponent)EvtObj.m_lstData[0], false);

            return retVal;
        }

        /// <summary>
        /// Resolves the device to disconnect from the data center and forwards the request to the
        /// service manager. It returns -1 without sending any response if the list is empty or the
        /// UUID is unknown. For REMOVE_DEVICE it first deletes the media agent tied to the device.
        /// For DEL_OBJECT it disables the device and its sub-channels and appends those channels
        /// and their entities, so that Res_DeviceDisConnect can build the removal event. Other
        /// commands are forwarded with only index 0 replaced.
        /// </summary>
        int Req_DeviceDisConnect(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0) return -1;

            BaseComponent source = (BaseComponent)m_DataCenter.GetChannel(ReqObj.m_lstData[0].Uuid);

            if (source == null)
            {
                #region Show Log
                LogManager.OutputDebugString(1, this,
                    string.Format("[ERROR] [CMD({0}/{1}) SEQ({2})] ReqMan({3})) Uuid({4}) - No Object",
                    ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType(), ReqObj.m_lstData[0].Uuid)
                );
                #endregion

                return -1;
            }

            // Index 0 is replaced by the cached component, so later stages and the response
            // handler work with the data center's object, not the one the requester sent.
            ReqObj.m_lstData[0] = source;
            if (ReqObj.m_nCommand == REQ_TYPE.REMOVE_DEVICE)
            {
                m_MedProvider.DeleteMediaAgentWithDeviceUuid(source.Uuid, false);
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.DEL_OBJECT)
            {
                List<BaseUnit> lstCamera = new List<BaseUnit>();
                m_DataCenter.GetSubChannels(source.Uuid, ref lstCamera);

                if (lstCamera == null)
                {
                    ReqObj.m_nResCode = RES_CODE.RES_FAIL;
                    return OnResponseEx(ReqObj);
                }

                source.Disable = true;
                
                foreach (BaseUnit unit in lstCamera)
                {
                    unit.Disable = true;
                    m_DataCenter.UpdateChannel(unit);
                    ReqObj.m_lstData.Add(unit);

                    // The list ends up ordered as component, first camera, that camera's entities,
                    // second camera, and so on, with each entity looked up by the key stored on
                    // its channel.
                    foreach (KeyValuePair<Guid, ENTITY_TYPE> kv in ((BaseChannel)unit).m_lstEntity)
                    {
                        BaseEntity entity = m_DataCenter.GetEntity(kv.Key);

                        ReqObj.m_lstData.Add(entity);
                    }
                }
            }

            return RequestEx(ref ReqObj, MAN_TYPE.SERVICE);
        }

        /// <summary>
        /// Handles the service manager's reply to a disconnect. It always reads index 0 as the
        /// device and clears its talk status first. REMOVE_DEVICE drops cached statuses and
        /// channels. DEL_OBJECT announces the removal and, on success, sends a data-change
        /// callback. For REMOVE_DEVICE with a subcommand other than REMOVE_RECORDER or
        /// REMOVE_MEDIA_GATEWAY, no response is sent and 0 is returned.
        /// </summary>
        int Res_DeviceDisConnect(RequestObj ResObj)
        {
            int retVal = 0;

            BaseComponent baseComponent = (BaseComponent)ResObj.m_lstData[0];

            m_MedProvider.ClearTalkStatus(baseComponent);

            if (ResObj.m_nCommand == REQ_TYPE.REMOVE_DEVICE)
            {
                // Statuses keyed by the device as parent are deleted before the device and its
                // sub-channels are removed.
                m_DataCenter.DeleteObjectStatusByParant(baseComponent.Uuid);
                m_DataCenter.DeleteChannelWithSubChannels(baseComponent.Uuid);

                if (ResObj.m_nSubCommand == SUB_REQ_TYPE.REMOVE_RECORDER)
                {
                    // m_nParam works as a one-time marker. The first pass, which has a real
                    // requester and m_nParam 0, sets it to 1 and goes to the client manager
                    // instead of answering. When the request comes back with m_nParam 1, it falls
                    // through to OnResponseEx.
                    if (ResObj.PeekLastManType() != MAN_TYPE.NO_MAN && ResObj.m_nParam == 0)
                    {
                        ResObj.m_nParam = 1;
                        return RequestEx(ref ResObj, MAN_TYPE.CLIENT); // Talk을 하는 카메라가 MG에 남은 것을 확인하기 위해서
                    }

                    retVal = OnResponseEx(ResObj);
                }
                else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.REMOVE_MEDIA_GATEWAY)
                {
                    retVal = OnResponseEx(ResObj);
                }
            }
            else if (ResObj.m_nCommand == REQ_TYPE.DEL_OBJECT)
            {
                // The removal event lists every channel and component from the response, but only
                // those entities for which CheckEntityChanged reports an info change.
                EventObj EvtObj = new EventObj(EVENT_TYPE.EVT_CONNECT_STATUS, SUB_EVENT_TYPE.EVT_CAMERA_REMOVED);

                foreach (var data in ResObj.m_lstData)
                {
                    if (data.DataType == DATA_TYPE.CHANNEL || data.DataType == DATA_TYPE.COMPONENT)
                    {
                        EvtObj.m_lstData.Add(data);
                    }
                    else if( data.DataType == DATA_TYPE.ENTITY)
                    {
                        bool bInfoChanged = false;
                        bool bStatusChanged = false;

                        m_DataCenter.CheckEntityChanged((BaseEntity)data, out bInfoChanged, out bStatusChanged);
                        if (bInfoChanged == true) EvtObj.m_lstData.Add(data);
                    }
                }

                if (EvtObj.m_lstData.Count > 0)
                {
                    LogManager.OutputDebugString(1, this,
                        string.Format("[SEND EVENT] [CMD({0}/{1}), P_SEQ({2})] : DATA COUNT({3})) => SM_MAN",
                        EvtObj.m_nCommand, EvtObj.m_nSubCommand, ResObj.m_nSeqID, EvtObj.m_lstData.Count));

                    OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.CLIENT });
                }

                // The requester is answered before the callback below is sent; on success, the
                // callback's result replaces this return value.
                retVal = OnResponseEx(ResObj);

                #region Send Callback
                if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
                {
                    EventObj EvtCbObj = new EventObj(EVENT_TYPE.EVT_CHANGE_DATA_CALLBACK, SUB_EVENT_TYPE.EVT_CAMERA_REMOVED);
                    EvtCbObj.m_Uuid = ((BaseUnit)ResObj.m_lstData[0]).Uuid;
                    // The callback event is given the response's own list object, not a copy, so
                    // it carries the device, cameras and entities collected by
                    // Req_DeviceDisConnect.
                    EvtCbObj.m_lstData = ResObj.m_lstData;

                    // Change dummy info
                    m_MedProvider.ChangeMediaStatus(ResObj.m_lstData, EVENT_TYPE.EVT_CHANGE_DATA);

                    // A removed recording server gives up its license, the same false update used
                    // on disconnect.
                    if (IsRecordingServer((BaseUnit)ResObj.m_lstData[0]) == true)
                    {
                        UpdateDeviceLicense((BaseComponent)ResObj.m_lstData[0],false);
                    }

                    return OnEventEx(EvtCbObj, new List<MAN_TYPE>() { MAN_TYPE.CONSOLE, MAN_TYPE.CLIENT });
                }
                #endregion
            }

            return retVal;
        }

        /// <summary>
        /// Turns a DDNS registration reply into a DdnsTest for the console, whatever the result
        /// code. m_bStatus is true only when m_nStatus is exactly 200; the ID, address, port, UUID
        /// and parent UUID are copied as they are.
        /// </summary>
        int Res_DdnsRegister(RequestObj ResObj)
        {
            DdnsRegister obj = (DdnsRegister)ResObj.m_lstData[0];
            DdnsTest objTest = new DdnsTest();

            objTest.m_bStatus = obj.m_nStatus == 200 ? true : false;
            objTest.m_strDdnsID = obj.m_strDdnsID;
            objTest.m_strAddress = obj.m_strAddress;
            objTest.m_nPort = obj.m_nPort;
            objTest.Uuid = obj.Uuid;
            objTest.ParentUuid = obj.ParentUuid;

            EventObj EvtObj = new EventObj(EVENT_TYPE.EVT_CHANGE_DDNS);
            EvtObj.m_lstData.Add(objTest);
            return OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.CONSOLE });
        }

        /// <summary>
        /// On success, copies the additional passwords into the cached component and notifies
        /// clients. The response is sent in every case.
        /// </summary>
        int Res_SetMultiPassword(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
            {
                MultiPasswordInfo info = (MultiPasswordInfo)ResObj.m_lstData[0];
                BaseComponent source = (BaseComponent)m_DataCenter.GetChannel(info.Uuid);

                if (source != null && info.AdditionalPasswordList.Count > 0)
                {
                    // The copy is bounded by both lengths. For example, 5 passwords into an array
                    // of length 3 copies the first 3; 2 passwords into length 3 leaves index 2
                    // unchanged.
                    for (int i = 0; i < info.AdditionalPasswordList.Count && i < source.NetInfo.m_arrAdditionalPassword.Length; i++)
                        source.NetInfo.m_arrAdditionalPassword[i] = info.AdditionalPasswordList[i];

                    EventObj EvtObj = new EventObj(EVENT_TYPE.EVT_CONNECT_STATUS);
                    EvtObj.m_lstData.Add(source);
                    OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.CLIENT });
                }

            }

            return OnResponseEx(ResObj);
        }

        #endregion

        #region Event

        /// <summary>
        /// Applies a disconnect event: only the Status of each incoming channel, component or
        /// entity is copied onto its cached copy, and unknown objects are skipped. It always
        /// returns 0.
        /// </summary>
        int Evt_DeviceDisConnect(EventObj EvtObj)
        {
            BaseComponent device = null;
            foreach (BaseObj p in EvtObj.m_lstData)
            {
                // If the event holds several components, the last one becomes the device that is
                // reported and licensed.
                if (p.DataType == DATA_TYPE.COMPONENT) device = (BaseComponent)p;

                if (p.DataType == DATA_TYPE.CHANNEL || p.DataType == DATA_TYPE.COMPONENT)
                {
                    BaseUnit orgUnit = m_DataCenter.GetChannel(((BaseUnit)p).Uuid);
                    if (orgUnit != null)
                    {
                        // Other fields of the incoming object are ignored; the cached object keeps
                        // its own values apart from Status.
                        orgUnit.Status = ((BaseUnit)p).Status;
                        m_DataCenter.UpdateChannel(orgUnit);
                    }
                }
                else if (p.DataType == DATA_TYPE.ENTITY)
                {
                    BaseEntity baseEntity = m_DataCenter.GetEntity(((BaseEntity)p).Uuid);
                    if (baseEntity != null)
                    {
                        baseEntity.Status = ((BaseEntity)p).Status;
                        m_DataCenter.UpdateEntity(baseEntity);
                    }
                }
            }

            m_MedProvider.ClearTalkStatus(device);
            m_MedProvider.Evt_DeviceDisConnect(EvtObj);

            // DisConnected된 Device로 모든 Object를 보내면 부하가 무진장 심하다.
            // 그래서 Device만 보내자.
            if (device != null)
            {
                EvtObj.m_lstData.Clear();
                EvtObj.m_lstData.Add(device);
            }

            OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.CLIENT, MAN_TYPE.CONSOLE });

            // A disconnected recording server gives up its license; no license update is made if
            // no component was in the event.
            if (IsRecordingServer(device) == true)
            {
                UpdateDeviceLicense(device,false);
            }

            return 0;
        }

        /// <summary>
        /// Passes the record reply through, but forces RES_FAIL when the MediaCtrl UUID is not a
        /// cached camera; otherwise the service's result code is left as it is.
        /// </summary>
        int Res_DeviceRecord(RequestObj ResObj)
        {
            MediaCtrl MediaCtr = (MediaCtrl)ResObj.m_lstData[0];

            // Res로 오는 Object는 server = MediaGateway ~ Camera로 연결되어 있다~
            BaseUnit source = m_DataCenter.GetChannel(MediaCtr.Uuid);
            if (source == null || source.ChannelType != CHANNEL_TYPE.CAMERA)
            {
                ResObj.m_nResCode = RES_CODE.RES_FAIL;
                return OnResponseEx(ResObj);
            }

            return OnResponseEx(ResObj);
        }
        #endregion

        #region Handle Data
        /// <summary>
        /// Dispatches an add request by subcommand. Device adds go to Req_DeviceConnect, with
        /// recorders checked for duplicates first. Additional passwords are stored locally and
        /// answered at once. Events go to the client manager, and camera registration goes to the
        /// service manager. All other subcommands store every object and forward only the component
        /// to the service manager.
        /// </summary>
        int Req_AddObject(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0) return -1;

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_RECORDER)
            {
                // A duplicate recorder is answered with RES_DUPLICATED_MEDIA_SERVER_INFO and never
                // reaches Req_DeviceConnect.
                if (m_DataCenter.IsDuplicatedRecorder((Recorder)ReqObj.m_lstData[0]))
                {
                    ReqObj.m_nResCode = RES_CODE.RES_DUPLICATED_MEDIA_SERVER_INFO; 
                    return OnResponseEx(ReqObj);
                }

                return Req_DeviceConnect(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_MEDIA_GATEWAY || ReqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_PROXY)
            {
                return Req_DeviceConnect(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_ADDITIONAL_PASSWORD)
            {
                foreach (BaseObj p in ReqObj.m_lstData)
                {
                    if (p.DataType == DATA_TYPE.CHANNEL || p.DataType == DATA_TYPE.COMPONENT)
                    {
                        BaseUnit unit = (BaseUnit)p;
                        m_DataCenter.AddChannel(ref unit);
                    }
                    else if (p.DataType == DATA_TYPE.ENTITY)
                    {
                        BaseEntity entity = (BaseEntity)p;
                        m_DataCenter.AddEntity (ref entity);
                    }
                }

                return OnResponseEx(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_EVENT)
            {
                // EVENT 추가
                return RequestEx(ref ReqObj, MAN_TYPE.CLIENT);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_BOOKMARK)
            {
                /// SUCCESS
                if(((BaseObj)ReqObj.m_lstData[0]).GetType() == typeof(MediaGateway))
                {
                    BaseUnit bu = (BaseUnit)ReqObj.m_lstData[0];
                    m_DataCenter.AddChannel(ref bu);
                }
                return 0;
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.REQUEST_REGISTER_CAMERA)
            {
                return RequestEx(ref ReqObj, MAN_TYPE.SERVICE);
            }

            foreach (BaseObj p in ReqObj.m_lstData)
            {
                if (p.DataType == DATA_TYPE.CHANNEL || p.DataType == DATA_TYPE.COMPONENT)
                {
                    BaseUnit unit = (BaseUnit)p;
                    m_DataCenter.AddChannel(ref unit);
                }
                else if (p.DataType == DATA_TYPE.ENTITY)
                {
                    BaseEntity entity = (BaseEntity)p;
                    m_DataCenter.AddEntity(ref entity);
                }
            }

            // Find returns the first COMPONENT, or null if there is none; after this the list
            // holds only that one entry.
            BaseComponent comp = (BaseComponent)ReqObj.m_lstData.Find(new Predicate<BaseObj>(
                    obj => obj.DataType == DATA_TYPE.COMPONENT )); 
            ReqObj.m_lstData.Clear();
            ReqObj.m_lstData.Add(comp);

            // The forwarded request shares the same list object and copies m_nParam. It is
            // announced without an owner, sent to the service manager, and the original request is
            // answered right away, without waiting for the service reply.
            RequestObj ReqDevObj = new RequestObj(ReqObj.m_nCommand, ReqObj.m_nSubCommand);
            ReqDevObj.m_nParam = ReqObj.m_nParam;
            ReqDevObj.m_lstData = ReqObj.m_lstData;
            NotifyRequestWithoutOwner(ReqDevObj, ReqObj.PeekLastManType(), MAN_TYPE.NO_MAN);
            
            RequestEx(ref ReqDevObj, MAN_TYPE.SERVICE);
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Routes device add replies to Res_DeviceConnect and camera registration replies to
        /// Res_RegisterCamera; every other subcommand is answered directly.
        /// </summary>
        int Res_AddObject(RequestObj ResObj)
        {
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.ADD_RECORDER || ResObj.m_nSubCommand == SUB_REQ_TYPE.ADD_MEDIA_GATEWAY
                || ResObj.m_nSubCommand == SUB_REQ_TYPE.ADD_PROXY)
            {
                return Res_DeviceConnect(ResObj);
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.REQUEST_REGISTER_CAMERA)
            {
                return Res_RegisterCamera(ResObj);
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Handles delete requests. RESET tears down every device. REQUEST_REGISTER_CAMERA marks a
        /// camera for removal by the service manager. REMOVE_ADDITIONAL_PASSWORD, DELETE and
        /// REMOVE_RECORDER follow their own paths, and any other subcommand deletes channels
        /// locally.
        /// </summary>
        int Req_DeleteObject(RequestObj ReqObj)
        {
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.RESET)
            {
                // FindAll returns a new list, so deleting channels inside the loop does not change
                // what is iterated.
                List<BaseUnit> lstChannel = m_DataCenter.GetAllChannelList().FindAll(obj => obj.DataType == DATA_TYPE.COMPONENT);
                foreach (BaseComponent unit in lstChannel)
                {
                    // Proxy의 경우 예외.
                    if (unit.ChannelType != CHANNEL_TYPE.PROXY && unit.ChannelType != CHANNEL_TYPE.PROXY_REC) // Recorder
                    {
                        // Each non-proxy device goes through Req_DeviceDisConnect as a new
                        // REMOVE_DEVICE request with its own sequence ID. That deletes its media
                        // agent and forwards the request to the service manager.
                        RequestObj ReqRecObj = new RequestObj(REQ_TYPE.REMOVE_DEVICE, SUB_REQ_TYPE.DELETE);
                        ReqRecObj.m_nSeqID = GetNextSeqID();
                        ReqRecObj.m_lstData.Add(unit);

                        Req_DeviceDisConnect(ReqRecObj);
                    }
                    else
                    {
                        m_DataCenter.DeleteChannel(unit.Uuid);
                    }
                }

                // After every device has been handled, the console manager is asked to remove all
                // devices, and then the RESET request is answered.
                RequestObj ReqObj2 = new RequestObj(REQ_TYPE.REMOVE_DEVICE, SUB_REQ_TYPE.REMOVE_ALL);
                ReqObj2.m_nSeqID = GetNextSeqID();
                RequestEx(ref ReqObj2, MAN_TYPE.CONSOLE);

                return OnResponseEx(ReqObj);
            }

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.REQUEST_REGISTER_CAMERA)
            {
                BaseUnit unit = m_DataCenter.GetChannel(((BaseUnit)ReqObj.m_lstData[0]).Uuid);
                // The service manager is involved only if the camera is cached and its Capability
                // mask test for 0x1 is false; otherwise the request is answered as already
                // deleted.
                if(unit != null && ((Int64)unit.Capability & 0x1) != 0x1)
                {
                    MediaServerConfig data = (MediaServerConfig)ReqObj.m_lstData.Find(new Predicate<BaseObj>(
                        cmd => cmd.DataType == DATA_TYPE.COMMAND && cmd.GetType() == typeof(MediaServerConfig) ));
                    if(data != null)
                    {
                        // When a MediaServerConfig command is included, DELETE_REC_DATA becomes
                        // "1" for m_nMsCommand 42 and "0" for any other value, overwriting an
                        // earlier setting.
                        if(data.m_nMsCommand == 42)
                        {
                            if(unit.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.DELETE_REC_DATA))                        
                                unit.m_lstTempParam[TEMP_PARAM_KEY.DELETE_REC_DATA] = "1";
                            else
                                unit.m_lstTempParam.Add(TEMP_PARAM_KEY.DELETE_REC_DATA, "1");
                        }
                        else
                        {                            
                            if (unit.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.DELETE_REC_DATA))
                                unit.m_lstTempParam[TEMP_PARAM_KEY.DELETE_REC_DATA] = "0";
                            else
                                unit.m_lstTempParam.Add(TEMP_PARAM_KEY.DELETE_REC_DATA, "0");
                        }
                    }                            
                    else
                    {                        
                        // Without a command, "0" is set only if the key is missing, so an earlier
                        // value stays in place.
                        if (!unit.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.DELETE_REC_DATA))
                            unit.m_lstTempParam.Add(TEMP_PARAM_KEY.DELETE_REC_DATA, "0");
                    }

                    // Only the cached unit, carrying the updated temp parameters, is forwarded to
                    // the service manager.
                    ReqObj.m_lstData.Clear();
                    ReqObj.m_lstData.Add(unit);

                    return RequestEx(ref ReqObj, MAN_TYPE.SERVICE);
                }

                ReqObj.m_nResCode = RES_CODE.RES_SUCCESS;

                #region Show Log
                LogManager.OutputDebugString(1, this,
                    string.Format("[REQ] [CMD({0}/{1}) SEQ({2})]) Already Deleted Camera - Uuid({3}) ",
                    ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ((BaseUnit)ReqObj.m_lstData[0]).Uuid)); 
                #endregion

                return OnResponseEx(ReqObj);
            }

            // The empty-list check only takes effect here, after the RESET and camera registration
            // branches have already returned.
            if (ReqObj.m_lstData.Count == 0) return -1;

            // Only CHANNEL objects are deleted, along with their entities; components in the list
            // are ignored and the service manager is not contacted.
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.REMOVE_ADDITIONAL_PASSWORD)
            {
                List<BaseObj> lstChannel = ReqObj.m_lstData.FindAll(new Predicate<BaseObj>(
                    obj => obj.DataType == DATA_TYPE.CHANNEL));

                foreach (BaseUnit unit in lstChannel)
                {
                    m_DataCenter.DeleteChannelWithEntity(unit.Uuid);
                }

                return OnResponseEx(ReqObj);
            }

            // Every remaining path needs the first object to be cached; otherwise the request is
            // answered with RES_FAIL.
            if (m_DataCenter.GetChannel(((BaseUnit)ReqObj.m_lstData[0]).Uuid) == null)
            {
                ReqObj.m_nResCode = RES_CODE.RES_FAIL;
                return OnResponseEx(ReqObj);
            }

            // The return value and the response come from Req_DeviceDisConnect, which can return
            // -1 without answering.
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DELETE || ReqObj.m_nSubCommand == SUB_REQ_TYPE.REMOVE_RECORDER)
            {
                // 삭제하지 않고 DisConnect
                return Req_DeviceDisConnect(ReqObj);
            }
            else
            {
                List<BaseObj> lstChannel = ReqObj.m_lstData.FindAll(new Predicate<BaseObj>(
                    obj => obj.DataType == DATA_TYPE.CHANNEL ));

                foreach (BaseUnit unit in lstChannel)
                {
                    // Camera가 삭제되기때문에 Camera에 달린 Entity도 같이 삭제해줌
                    m_DataCenter.DeleteChannelWithEntity(unit.Uuid);                    
                }

                // The local channel deletions are announced as a REMOVE_DEVICE request that shares
                // the original list. It is only notified to other managers, not sent to the
                // service manager.
                RequestObj ReqObj2 = new RequestObj(REQ_TYPE.REMOVE_DEVICE);
                ReqObj2.m_nSeqID = GetNextSeqID();
                ReqObj2.m_lstData = ReqObj.m_lstData;

                NotifyRequestWithoutOwner(ReqObj2, ReqObj.PeekLastManType(), MAN_TYPE.NO_MAN);
            }
        
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// A DELETE reply is handed to Res_DeviceConnect; replies with any other subcommand are
        /// answered unchanged.
        /// </summary>
        int Res_DeleteObject (RequestObj ResObj)
        {
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DELETE)
            {
                return Res_DeviceConnect(ResObj);
            }

            return OnResponseEx(ResObj);
        }
        #endregion
    }
}
