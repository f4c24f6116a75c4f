/*
 * Handles the update-object, get-object, PTZ-control, alarm-output and video-info traffic for
 * SystemMan, either answering a request locally through OnResponseEx or forwarding it through
 * RequestEx, mostly to MGMAN_MONI. Incoming update requests are checked against the channels held
 * in m_DataCenter, which may rewrite or merge the request items before they are passed on.
 * Responses then come back through the Res_ methods, which fold media-server data into
 * m_DataCenter and raise events through OnEventEx. PTZ handling also drives the shared
 * m_PresetGrpCtrlCenter, which starts a preset-group run on a response and stops it on most later
 * PTZ requests for the same unit.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using CommonLib;
using CommonLib.IManager;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using LogLib;
using XmlLib;
using DataCenterLib;
using ConvertLib;
using UNIT_STATUS = CommonLib.ENTITY_STATUS;
using VIDEO_CAPABILITY = CommonLib.ENTITY_CAPABILITY;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        #region [강제연동] *******************************************************

        /// <summary>
        /// Handles get-object responses for two sub-commands and then passes the response on with
        /// OnResponseEx; any other sub-command is only passed on. REC_VIDEO_INFO merges recorded
        /// profile data into stored cameras. VIDEO_INFO refreshes one stored profile per item and
        /// notifies the monitoring manager.
        /// </summary>
        private int Res_GetObject(RequestObj ResObj)
        {
            // 미디어서버로부터 녹화 중 비디오프로파일 바뀐 정보 수신
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.REC_VIDEO_INFO)
            {
                // An empty REC_VIDEO_INFO response returns -1 before OnResponseEx is reached, so
                // nothing is passed on for it.
                if (ResObj.m_lstData.Count == 0) 
                    return -1;

                // 변경정보 업데이트
                EventObj evObj = new EventObj(EVENT_TYPE.SEND_EVENT);
                // A single VideoProfile collects every matched camera in the response, so only one
                // event is sent for the whole batch.
                VideoProfile videoProfileChange = new VideoProfile();

                // Each item is treated as a camera. evObj.m_Uuid is set on every pass, so the
                // event is keyed by the parent of the last item.
                foreach (BaseObj obj in ResObj.m_lstData)
                {
                    Camera camera = obj as Camera;

                    evObj.m_Uuid = camera.ParentUuid;

                    // 현재 DC에 저장된 Camera
                    CameraEx dcCamera = null;
                    // Only cameras already stored in the data center are merged. An unknown uuid
                    // adds nothing to the event.
                    if ((dcCamera = (CameraEx)m_DataCenter.GetChannel(camera.Uuid)) != null)
                    {
                        // Incoming profiles are written into the stored camera by profile number.
                        // Stored profiles that the response does not mention keep their old
                        // values.
                        foreach (VideoProfileInfo vpi in ((CameraEx)camera).GetAllVideoProfileInfos())
                        {
                            dcCamera.SetVideoProfileInfo(vpi.m_nProfile, vpi);
                        }

                        // 업데이트
                        m_DataCenter.UpdateChannel(dcCamera);

                        // 이벤트 정보 설정
                        videoProfileChange.m_lstUuid.Add(dcCamera.Uuid);
                        // The event carries all profiles of the stored camera after the merge, not
                        // only the ones that changed.
                        videoProfileChange.m_lstProfile.AddRange(dcCamera.GetAllVideoProfileInfos());
                    }
                }

                // 이벤트 정보 전송
                evObj.m_lstData.Add(videoProfileChange);
                OnEventEx(evObj, new List<MAN_TYPE>() { MAN_TYPE.MGMAN_MONI });// 모니터링은 채널정보 사용하지 않고 카메라의 비디오프로파일 정보는 사용하므로
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.VIDEO_INFO)
            {
                // Only items of exactly type VideoInfo are handled. obj.Uuid picks the camera and
                // m_nProfile picks the profile inside it.
                foreach (BaseObj obj in ResObj.m_lstData)
                {
                    if (obj.GetType() == typeof(VideoInfo))
                    {
                        CameraEx camera = null;
                        VideoProfileInfo vpi = null;

                        // An item whose camera or profile is not stored is skipped entirely, and
                        // no event is sent for it.
                        if ((camera = (CameraEx)m_DataCenter.GetChannel(obj.Uuid)) != null)
                        {
                            if ((vpi = camera.GetVideoProfileInfo(((VideoInfo)obj).m_nProfile)) != null)
                            {
                                // Profiles flagged CANT_ANALOG_CH skip the crop check and keep
                                // their stored video info, but the event below is still sent for
                                // them.
                                if (((long)vpi.Capability & (long)VIDEO_CAPABILITY.CANT_ANALOG_CH) != (long)VIDEO_CAPABILITY.CANT_ANALOG_CH)
                                {
                                    // srcInfo is the previously stored info and destInfo is the
                                    // newly received one.
                                    VideoInfo srcInfo = vpi.m_VideoGetInfo;
                                    VideoInfo destInfo = obj as VideoInfo;

                                    // m_nCurrentCodecID is used as a 1-based index into
                                    // m_lstCodecInfo: for example, codec ID 2 reads element [1].
                                    // The crop setting is pushed only when the current codec's
                                    // crop mode differs between old and new.
                                    if (srcInfo.m_lstCodecInfo.Count > 0)
                                    {
                                        if (destInfo.m_lstCodecInfo.Count > 0 &&
                                            srcInfo.m_lstCodecInfo[srcInfo.m_nCurrentCodecID - 1].m_nCropMode != destInfo.m_lstCodecInfo[destInfo.m_nCurrentCodecID - 1].m_nCropMode)
                                        {
                                            m_MedProvider.ChangeCropSetting(camera, vpi, destInfo);
                                        }
                                    }
                                    else
                                    {
                                        // With no codec list stored yet, any new info that has
                                        // codecs pushes its crop setting unconditionally.
                                        if (destInfo.m_lstCodecInfo.Count > 0)
                                        {
                                            m_MedProvider.ChangeCropSetting(camera, vpi, destInfo);
                                        }
                                    }

                                    // The stored info is replaced only after the crop comparison,
                                    // so the comparison above still reads the old values.
                                    vpi.m_VideoGetInfo = ((VideoInfo)obj).Copy();

                                    // The codec and capability sync runs only when this profile
                                    // number is the camera's primary profile.
                                    if (vpi.m_nProfile == camera.GetVideoProfile(PROFILE_TYPE.PRIMARY))
                                    {
                                        // Codecs are matched against the current codec ID of the
                                        // info just stored. The first match is used, and its break
                                        // ends the loop.
                                        foreach (CodecInfo codecInfo in ((VideoInfo)obj).m_lstCodecInfo)
                                        {
                                            if (codecInfo.m_nCodecID == vpi.m_VideoGetInfo.m_nCurrentCodecID)
                                            {
                                                // The primary entry takes the codec type of the
                                                // matched codec and the three capability values from
                                                // vpi.
                                                VideoProfileInfo ori = camera.GetVideoProfileInfo((uint)camera.m_lstProfile[PROFILE_TYPE.PRIMARY]);
                                                ori.m_nVideoCodec = codecInfo.m_CodecType;
                                                ori.m_nResolutionCap = vpi.m_nResolutionCap;
                                                ori.m_nFrameRateCap = vpi.m_nFrameRateCap;
                                                ori.m_nQualityCap = vpi.m_nQualityCap;

                                                // The data center is updated here only when a
                                                // matching codec ID was found.
                                                m_DataCenter.UpdateChannel(camera);
                                                break;
                                            }
                                        }
                                    }
                                }

                                // 녹화비디오정보 변경 시 이벤트 전송
                                EventObj evObj = new EventObj(EVENT_TYPE.SEND_EVENT);
                                // The event is keyed by the camera's parent unit.
                                evObj.m_Uuid = camera.ParentUuid;

                                // The uuid list holds only this camera's uuid, so the loop below
                                // runs once.
                                VideoProfile info = new VideoProfile();
                                
                                info.m_lstUuid.Add(camera.Uuid);
                                foreach (Guid uuid in info.m_lstUuid) // 변경정보 업데이트
                                {
                                    // An empty uuid or the gateway uuid widens the event to every
                                    // profile of all connected cameras of exact type CameraEx
                                    // under the media gateway.
                                    if (uuid == Guid.Empty || uuid == GlobalValue.MediaGatewayUuid) // 클라이언트가 장치타입이 아니면 무조건 Guid.Empty를 보냄
                                    {
                                        List<BaseUnit> lstCam = m_DataCenter.GetChannelWithSubChannels(GlobalValue.MediaGatewayUuid).FindAll(delegate(BaseUnit item)
                                        {
                                            return item.ChannelType == CHANNEL_TYPE.CAMERA;
                                        });

                                        foreach (Camera cam in lstCam)
                                        {
                                            if (((long)cam.Status & (long)UNIT_STATUS.CONNECTED) == (long)UNIT_STATUS.CONNECTED && 
                                                cam.GetType() == typeof(CameraEx))
                                            {
                                                info.m_lstProfile.AddRange(((CameraEx)cam).GetAllVideoProfileInfos());
                                            }
                                        }
                                        // Leaves the loop after the gateway-wide collection.
                                        break;
                                    }
                                    else
                                    {
                                        BaseUnit channel = m_DataCenter.GetChannel(uuid);
                                        if (channel != null)
                                        {
                                            // For a set channel, the profile with the same number
                                            // is collected from each connected CameraEx
                                            // sub-channel.
                                            if (channel.DataType == DATA_TYPE.SET_CHANNEL)
                                            {
                                                List<BaseUnit> subChannels = new List<BaseUnit>();
                                                m_DataCenter.GetSubChannels(uuid, ref subChannels);

                                                foreach (BaseUnit unit in subChannels)
                                                {
                                                    if (unit.ChannelType == CHANNEL_TYPE.CAMERA &&
                                                        ((long)unit.Status & (long)UNIT_STATUS.CONNECTED) == (long)UNIT_STATUS.CONNECTED &&
                                                         unit.GetType() == typeof(CameraEx))
                                                    {
                                                        info.m_lstProfile.Add(((CameraEx)unit).GetVideoProfileInfo(vpi.m_nProfile)); // MediaServer로부터 채널, profile 00 0 으로 온다고해서 ...
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For a single channel, its profile is added only if
                                                // it is a connected CameraEx camera. Otherwise the
                                                // event is sent with the uuid and no profile.
                                                if (channel.ChannelType == CHANNEL_TYPE.CAMERA &&
                                                    ((long)channel.Status & (long)UNIT_STATUS.CONNECTED) == (long)UNIT_STATUS.CONNECTED &&
                                                    channel.GetType() == typeof(CameraEx))
                                                {
                                                    info.m_lstProfile.Add(((CameraEx)channel).GetVideoProfileInfo(vpi.m_nProfile));
                                                }
                                            }
                                        }
                                    }
                                }

                                evObj.m_lstData.Add(info);
                                OnEventEx(evObj, new List<MAN_TYPE>() { MAN_TYPE.MGMAN_MONI });
                            }
                        }
                    }
                }
            }

            // Every path except the empty REC_VIDEO_INFO case ends here.
            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Entry point for update-object requests. DEVICE is handled completely here.
        /// DISCONNECTED_UNIT_STATUS is forwarded and then keeps going through the checks below.
        /// Connect, search and release sub-commands may swap the request item for a copy built from
        /// the stored channel before forwarding. Anything else goes through the generic merge into
        /// m_DataCenter, then is forwarded or answered locally.
        /// </summary>
        private int Req_UpdateObject(RequestObj ReqObj)
        {
            // Holds the result of the local answer at the end.
            int nRet = 0;

            /* 강제연동 */
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE)
            {
                // MG 시스템 장치 정보
                BaseComponent devReqObj = (BaseComponent)ReqObj.m_lstData[0];

                // DC 의 정보
                BaseComponent dcObj = m_DataCenter.GetMediaGateway();

                // Ddns 사용 여부나 ID 가 변경되었다면 네트워크 대표에게 변경 요청
                if (devReqObj.NetInfo.m_bUseDdns != dcObj.NetInfo.m_bUseDdns ||
                    devReqObj.NetInfo.m_strDdnsID != dcObj.NetInfo.m_strDdnsID)
                {
                    // A changed DDNS flag or ID is sent to the network manager as a GET_DDNS
                    // request. For example, m_bUseDdns true gives m_nActivate 1 and false gives 0.
                    RequestObj netReqObj = new RequestObj(REQ_TYPE.GET_DDNS);
                    DdnsRegister ddnsReg = new DdnsRegister();
                    ddnsReg.m_nActivate = (uint)(devReqObj.NetInfo.m_bUseDdns ? 1 : 0);
                    ddnsReg.m_strDdnsID = devReqObj.NetInfo.m_strDdnsID;
                    netReqObj.m_lstData.Add(ddnsReg);

                    // Logs the outgoing DDNS request before it is sent.
                    LogManager.OutputDebugString(DEBUG_LEVEL.INFO, this,
                                                 string.Format("[REQ] [CMD({0}/{1}) SEQ({2})]) DDNS ID({3}) Activate({4}) UseDDNS({5}))",
                                                 netReqObj.m_nCommand, netReqObj.m_nSubCommand, netReqObj.m_nSeqID,
                                                 ddnsReg.m_strDdnsID, ddnsReg.m_nActivate, devReqObj.NetInfo.m_bUseDdns));

                    // Ddns 등록
                    RequestEx(ref netReqObj, MAN_TYPE.MGMAN_NETM);
                }

                // The DDNS comparison above runs before this update, so it still sees the
                // previously stored values. The request object itself is what gets stored.
                m_DataCenter.UpdateChannel(devReqObj);
                // The device item is treated as a MediaGateway when the transcoder settings are
                // refreshed.
                m_MedProvider.UpdateTranscoderSetting((MediaGateway)devReqObj);

                // The request is forwarded to monitoring, and 0 is returned whatever RequestEx
                // gives back.
                RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
                return 0;
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DISCONNECTED_UNIT_STATUS)
            {
                // No return follows this call, so a DISCONNECTED_UNIT_STATUS request also goes
                // through the empty check and the generic processing below.
                RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
            }

            /* 확장 */
            if (ReqObj.m_lstData.Count == 0)
            {
                // Reached only after the DEVICE and DISCONNECTED_UNIT_STATUS handling, so an empty
                // list for any other sub-command ends here with -1.
                return -1;
            }

            /* 장치 연결 커맨드 (05b019) : DC 에 없는 UUID 존재하는 경우 정보 갱신(DC 로 추가 필요) */
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE_CONNECT)
            {
                // Uuid 만 있는 경우 DC로부터 채널 정보 가져오기
                if (!((BaseUnit)ReqObj.m_lstData[0]).m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
                {
                    // When the item carries no OID temp parameter and the stored channel is a
                    // media storage, a Recorder built from the stored one replaces it. That
                    // Recorder keeps the request's Disable and NetInfo, and its temp parameters
                    // are copied into a new dictionary.
                    BaseUnit requestedChannel = (BaseUnit)ReqObj.m_lstData[0];
                    BaseUnit dataCenterChannel = m_DataCenter.GetChannel(((BaseComponent)ReqObj.m_lstData[0]).Uuid);
                    if (dataCenterChannel != null && dataCenterChannel.ChannelType == CHANNEL_TYPE.MEDIA_STORAGE)
                    {
                        Recorder recorder = new Recorder((Recorder)dataCenterChannel);
                        recorder.Disable = requestedChannel.Disable;
                        recorder.NetInfo = ((BaseComponent)requestedChannel).NetInfo;
                        recorder.m_lstTempParam = new Dictionary<string, string>(dataCenterChannel.m_lstTempParam);

                        ReqObj.m_lstData[0] = recorder;
                    }
                }
                // Req_DeviceConnect is called whether or not the item was replaced.
                return Req_DeviceConnect(ReqObj);
            }
            /* 카메라 연결 커맨드 (05b01a) : DC 에 없는 UUID 존재하는 경우 정보 갱신(DC 로 추가 필요) */
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_CONNECT)
            {
                // The item is rebuilt only when it is a single camera channel with no OID temp
                // parameter.
                if (ReqObj.m_lstData[0].DataType == DATA_TYPE.SINGLE_CHANNEL &&
                    ((BaseChannel)ReqObj.m_lstData[0]).ChannelType == CHANNEL_TYPE.CAMERA &&
                    !((Camera)ReqObj.m_lstData[0]).m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
                {
                    Camera requestedChannel = (Camera)ReqObj.m_lstData[0];
                    BaseUnit dataCenterChannel = m_DataCenter.GetChannel(requestedChannel.Uuid);
                    // A camera UUID that is not stored is forwarded as requested.
                    if (dataCenterChannel == null)
                        return Req_CameraConnect(ReqObj);
                    // The stored camera supplies the profile infos and temp parameters. The
                    // request supplies Disable and NetInfo.
                    CameraEx dataCenterChannel_ = new CameraEx((Camera)dataCenterChannel);
                    dataCenterChannel_.Disable = requestedChannel.Disable;
                    dataCenterChannel_.m_lstTempParam = new Dictionary<string, string>(dataCenterChannel.m_lstTempParam);
                    // The stored channel is treated as a CameraEx here.
                    dataCenterChannel_.ReplaceVideoProfileInfos(((CameraEx)dataCenterChannel).GetAllVideoProfileInfos());
                    dataCenterChannel_.NetInfo = requestedChannel.NetInfo;
                    ReqObj.m_lstData[0] = dataCenterChannel_;
                }
                return Req_CameraConnect(ReqObj);
            }
            /* 영상 정보 요청 커맨드 (05b022) */
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.VIDEO_INFO)
            {
                // Video-info requests are forwarded unchanged to the monitoring manager.
                return Req2_VideoInfo(ReqObj);
            }
            /* 추가 PTZ 컨트롤 커맨드 (05b03c) : 인증(아이디, 비밀번호) 시 */
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.PTZ_ADD_CONTROL ||
                     ReqObj.m_nSubCommand == SUB_REQ_TYPE.PTZ_ADD_CONTROL_ONLY)
            {
                // The value of PeekLastManType is kept in m_nParam before the request is
                // forwarded.
                ReqObj.m_nParam = (int)ReqObj.PeekLastManType();
                return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
            }
            /* 장치 검색 커맨드 (05b03f) : DC 에 없는 UUID 존재하는 경우 정보 갱신(DC 로 추가 필요) */
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE_SEARCH)
            {
                // Same rewrite as device connect, except only a copy of the request's NetInfo is
                // taken and Disable comes from the stored recorder.
                if (!((BaseUnit)ReqObj.m_lstData[0]).m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
                {
                    BaseUnit requestedChannel = (BaseUnit)ReqObj.m_lstData[0];
                    BaseUnit dataCenterChannel = m_DataCenter.GetChannel(((BaseComponent)ReqObj.m_lstData[0]).Uuid);
                    if (dataCenterChannel != null && dataCenterChannel.ChannelType == CHANNEL_TYPE.MEDIA_STORAGE)
                    {
                        Recorder recorder = new Recorder((Recorder)dataCenterChannel);
                        recorder.NetInfo = ((BaseComponent)requestedChannel).NetInfo.Copy();
                        recorder.m_lstTempParam = new Dictionary<string, string>(dataCenterChannel.m_lstTempParam);

                        ReqObj.m_lstData[0] = recorder;
                    }
                }
                return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
            }
            /* 보기 변경 커맨드 (05b041) : DC 에 없는 UUID 존재하는 경우 정보 갱신(DC 로 추가 필요) */
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.RELEASE_CLIENT)
            {
                // For a stored camera, the request item is replaced by a CameraEx copy of it,
                // carrying a copy of the request's NetInfo.
                if (!((BaseUnit)ReqObj.m_lstData[0]).m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID))
                {
                    BaseUnit requestedChannel = (BaseUnit)ReqObj.m_lstData[0];
                    BaseUnit dataCenterChannel = m_DataCenter.GetChannel((((BaseUnit)ReqObj.m_lstData[0]).Uuid));
                    if (dataCenterChannel != null && dataCenterChannel.ChannelType == CHANNEL_TYPE.CAMERA)
                    {
                        CameraEx dataCenterChannel_ = new CameraEx((Camera)dataCenterChannel);
                        dataCenterChannel_.NetInfo = ((Camera)requestedChannel).NetInfo.Copy();
                        dataCenterChannel_.m_lstTempParam = new Dictionary<string, string>(dataCenterChannel.m_lstTempParam);

                        ReqObj.m_lstData[0] = dataCenterChannel_;
                    }
                }
                // The release request is forwarded to monitoring whether or not its item was
                // replaced.
                return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
            }

            /* 일반 갱신은 정보가 바뀔 때마다 체크 필요 */
            BaseObj[] objectArray = new BaseObj[ReqObj.m_lstData.Count];
            // The items are copied out and the list is cleared, so the list is rebuilt with only
            // the processed items. Channels that are not stored are dropped.
            ReqObj.m_lstData.CopyTo(objectArray);
            ReqObj.m_lstData.Clear();
            foreach (BaseObj obj in objectArray)
            {
                // 엔티티 처리
                if (obj.DataType == DATA_TYPE.ENTITY)
                {
                    BaseEntity entity_ = (BaseEntity)obj;
                    // Entities are written to the data center and returned exactly as received.
                    m_DataCenter.UpdateEntity(entity_);
                    ReqObj.m_lstData.Add(entity_);
                    continue;
                }

                // 현재 DC 에 저장된 Channel
                BaseUnit channel_ = (BaseUnit)obj;
                // A channel whose uuid is not in the data center is skipped and therefore removed
                // from the request.
                BaseUnit dcChannel_ = m_DataCenter.GetChannel(channel_.Uuid);

                if (dcChannel_ != null)
                {
                    // NVR, Storage, Center(Management) 에 대한 갱신
                    dcChannel_.Name = channel_.Name;
                    // Name and Description are copied onto the stored object for every channel
                    // type. Types not listed below change only in memory, with no UpdateChannel
                    // call.
                    dcChannel_.Description = channel_.Description;

                    if (channel_.ChannelType == CHANNEL_TYPE.MANAGEMENT_SERVER)
                    {
                        // A changed discard duration is pushed to every recorder of type BACKUP as
                        // a media-server update with command 0x8 and sub-command 0x3C.
                        if (((ManagementServer)channel_).m_nEventDiscardDuration != ((ManagementServer)dcChannel_).m_nEventDiscardDuration)
                        {
                            List<BaseUnit> lstNormalStorage = m_DataCenter.GetAllChannelList();
                            lstNormalStorage = lstNormalStorage.FindAll(delegate(BaseUnit item)
                            {
                                return (item.ChannelType == CHANNEL_TYPE.MEDIA_STORAGE && ((Recorder)item).RecorderType == RECORDER_TYPE.BACKUP);
                            });

                            foreach (Recorder norStorage in lstNormalStorage)
                            {
                                RequestObj MsReqObj = new RequestObj(REQ_TYPE.UPDATE_MEDIASERVER);
                                MediaServerConfig MsSetting = new MediaServerConfig();
                                MsSetting.Uuid = norStorage.Uuid;
                                MsSetting.m_nMsCommand = 0x8;
                                MsSetting.m_nMsSubCommand = 0x3C;
                                SystemSettingInfo MsConfig = new SystemSettingInfo();
                                // The duration is cast to uint for the serialized
                                // SystemSettingInfo.
                                MsConfig.EventDiscardDuration = (uint)((ManagementServer)channel_).m_nEventDiscardDuration;
                                MsSetting.m_strXmlData = XMLSerializeManager.SerializeString<SystemSettingInfo>(MsConfig);
                                MsReqObj.m_lstData.Add(MsSetting);
                                RequestEx(ref MsReqObj, MAN_TYPE.MGMAN_MONI);
                            }
                        }

                        // Unlike most branches, the incoming object is stored instead of the
                        // merged one. Its SSL flag then goes to Req_UpdateSSLUseChanged.
                        m_DataCenter.UpdateChannel(channel_);
                        Req_UpdateSSLUseChanged(((ManagementServer)channel_).NetInfo.m_bUseSSL);
                    }
                    else if (channel_.ChannelType == CHANNEL_TYPE.MEDIA_STORAGE)
                    {
                        // A media storage keeps all its stored fields except Name and Description.
                        m_DataCenter.UpdateChannel(dcChannel_);
                    }
                    else if (channel_.ChannelType == CHANNEL_TYPE.CAMERA)
                    {
                        // 이중화 관련 정보는 Msa 로 처리하고 이중화 정보 관련 동기화를 위해 부모채널 Msa 를 가지는 경우 변경 필요
                        BaseComponent msa = m_DataCenter.GetChannel(dcChannel_.ParentUuid) as BaseComponent;
                        // A camera whose parent is not found is neither stored nor announced,
                        // though it is still returned below.
                        if (msa != null)
                        {
                            // Under a recording server, any difference among the five profile
                            // types sends the converted camera to the parent with command 8 and
                            // sub-command 0x38.
                            if (IsRecordingServer(msa))
                            {
                                MsCamera msCamera = ConvertLib.MediaServerConverter.ConvertCameraMS((Camera)channel_);
                                if (((Camera)dcChannel_).GetVideoProfile(PROFILE_TYPE.PRIMARY) != ((Camera)channel_).GetVideoProfile(PROFILE_TYPE.PRIMARY) ||
                                    ((Camera)dcChannel_).GetVideoProfile(PROFILE_TYPE.MD) != ((Camera)channel_).GetVideoProfile(PROFILE_TYPE.MD) ||
                                    ((Camera)dcChannel_).GetVideoProfile(PROFILE_TYPE.MASK) != ((Camera)channel_).GetVideoProfile(PROFILE_TYPE.MASK) ||
                                    ((Camera)dcChannel_).GetVideoProfile(PROFILE_TYPE.PTZ) != ((Camera)channel_).GetVideoProfile(PROFILE_TYPE.PTZ) ||
                                    ((Camera)dcChannel_).GetVideoProfile(PROFILE_TYPE.BACKUP) != ((Camera)channel_).GetVideoProfile(PROFILE_TYPE.BACKUP))//変更があるものだけ対応
                                {
                                    // The settings are addressed to the parent server, not to the
                                    // camera.
                                    MediaServerConfig mSetting = new MediaServerConfig();
                                    mSetting.Uuid = msa.Uuid;
                                    mSetting.m_nMsCommand = 8;
                                    mSetting.m_nMsSubCommand = 0x38;
                                    ObjectList objList = new ObjectList();
                                    objList.MsCamera = new MsCamera[] { msCamera };
                                    mSetting.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>(objList);
                                    RequestObj mreq = new RequestObj(REQ_TYPE.UPDATE_MEDIASERVER);
                                    mreq.m_lstData.Add(mSetting);
                                    //송신
                                    RequestEx(ref mreq, MAN_TYPE.MGMAN_MONI);
                                }
                            }

                            // Profile Capa, Codec 을 가지고 변경 감지 비교시의 처리 (mgp, msa 에서 보내온 데이터 설정)
                            List<VideoProfileInfo> lstVpi = ((CameraEx)dcChannel_).GetAllVideoProfileInfos();
                            ((CameraEx)channel_).ReplaceVideoProfileInfos(lstVpi);

                            // The incoming camera first takes the stored profile infos, so stored
                            // capability and codec data survive when it replaces the stored
                            // channel.
                            m_DataCenter.UpdateChannel(channel_);

                            //이벤트 도착시 관리레벨에서 미리 보낸 카메라정보를 업데이트
                            EventObj eventObj = new EventObj(EVENT_TYPE.SEND_EVENT, SUB_EVENT_TYPE.CHANGE_VIDEOPROFILE);
                            // The event carries dcChannel_, the object read before this update,
                            // with only Name and Description changed.
                            eventObj.m_lstData.Add(dcChannel_);
                            OnEventEx(eventObj, new List<MAN_TYPE>() { MAN_TYPE.MGMAN_EVENT });
                        }
                    }
                    else if (channel_.ChannelType == CHANNEL_TYPE.SENSOR)
                    {
                        ((Sensor)dcChannel_).ChannelSubType = ((Sensor)channel_).ChannelSubType;

                        // A sensor takes only the sub-type and the Name and Description from the
                        // request.
                        m_DataCenter.UpdateChannel(dcChannel_);
                    }
                    else if (channel_.ChannelType == CHANNEL_TYPE.RELAY)
                    {
                        ((Relay)dcChannel_).ChannelSubType = ((Relay)channel_).ChannelSubType;

                        // A relay takes only the sub-type and the Name and Description from the
                        // request.
                        m_DataCenter.UpdateChannel(dcChannel_);
                    }
                    else if (channel_.ChannelType == CHANNEL_TYPE.ENCODER)
                    {
                        // An encoder takes only Name and Description.
                        m_DataCenter.UpdateChannel(dcChannel_);
                    }

                    // The stored object, not the incoming one, is what gets returned in the
                    // request.
                    ReqObj.m_lstData.Add(dcChannel_);
                }
            }

            // 장치 관련 - 접근 ID/패스워드는 DB 에만 저장(mediaserver 에 보내면 일치하지 않아 추가로 연결 실패해서 제한함.)
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SINGLE_UNIT ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.ENTITY ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.ALARM_SCHEDULE)
            {
                // These sub-commands are forwarded to monitoring with m_nParam set. Every other
                // sub-command is answered locally below.
                ReqObj.m_nParam = (int)ReqObj.PeekLastManType();
                return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
            }

            nRet = OnResponseEx(ReqObj);
            return nRet;
        }

        /// <summary>
        /// Routes update-object responses. An empty data list is logged and gives -1. DEVICE_SEARCH
        /// shares Res_DeviceConnect with DEVICE_CONNECT, and the VIDEO_INFO and PTZ branches do the
        /// same as the fallback.
        /// </summary>
        private int Res_UpdateObject(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
            {
                LogManager.OutputDebugString(DEBUG_LEVEL.ERROR, this,
                              string.Format("[ERROR] [CMD({0}/{1}) SEQ({2}),SessID({3}),ReqMan({4})] : Response Skip - m_lstData Count 0)", ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.m_stkReqMan));
                return -1;
            }

            // 장치 연결
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE_CONNECT)
            {
                return Res_DeviceConnect(ResObj);
            }
            // 카메라 연결
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_CONNECT)
            {
                return Res_CameraConnect(ResObj);
            }
            /* 영상 정보 요청 커맨드 (05b022) */
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.VIDEO_INFO)
            {
                return OnResponseEx(ResObj);
            }
            /* 추가 PTZ 컨트롤 커맨드 (05b03c) : 인증(아이디, 비밀번호) 시 */
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.PTZ_ADD_CONTROL ||
                     ResObj.m_nSubCommand == SUB_REQ_TYPE.PTZ_ADD_CONTROL_ONLY)
            {
                return OnResponseEx(ResObj);
            }
            // 장치 검색
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE_SEARCH)
            {
                return Res_DeviceConnect(ResObj);
            }

            return OnResponseEx(ResObj);
        }

        #endregion ****************************************************************

        #region [제어 관련] ******************************************************

        /// <summary>
        /// The first data item is read as a PtzCtrl. REFLASH_PTZ_LIST goes only to the network
        /// manager.
        /// </summary>
        private int Req_PtzControl(ref RequestObj ReqObj)
        {
            PtzCtrl ptz = (PtzCtrl)ReqObj.m_lstData[0];

            if (ptz.m_nCommand == PTZ_COMMAND.REFLASH_PTZ_LIST) // PTZ 프로토콜 정보 갱신 요청
            {
                return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_NETM);
            }

            // Any command other than a PRESET_GROUP action stops and removes the running
            // preset-group control for this unit.
            if (ptz.m_nCommand != PTZ_COMMAND.ACTION || ptz.m_nAction != PTZ_ACTION.PRESET_GROUP)
            {
                m_PresetGrpCtrlCenter.Stop(ptz.Uuid);
                m_PresetGrpCtrlCenter.Remove(ptz.Uuid);
            }

            // PTZ CONTROL
            if (ptz.m_nCommand == PTZ_COMMAND.UP_DOWN || ptz.m_nCommand == PTZ_COMMAND.LEFT_RIGHT)
            {
                // 상하, 좌우, 정지
                if (ptz.m_nAction != PTZ_ACTION.STOP)
                {
                    // Moves start continuous control and STOP ends it. In both cases the request
                    // is still forwarded at the end.
                    StartPtzControl(ptz.Uuid);
                }
                else
                {
                    StopPtzControl(ptz.Uuid);
                }
            }

            // AUTO_ABS START and STOP are answered locally without forwarding. Any other AUTO_ABS
            // action falls through to forwarding.
            if (ptz.m_nCommand == PTZ_COMMAND.AUTO_ABS)
            {
                UnitStatus unitStatus = null;

                if (ptz.m_nAction == PTZ_ACTION.START)
                {
                    unitStatus = m_DataCenter.GetObjectStatus(ptz.Uuid);
                    if (unitStatus != null)
                    {
                        // The session is recorded on the unit status. If no status exists, the
                        // request is still answered.
                        unitStatus.AddAutoAbsPtz(ReqObj.m_nSessID);
                    }

                    return OnResponseEx(ReqObj);
                }
                else if (ptz.m_nAction == PTZ_ACTION.STOP)
                {
                    unitStatus = m_DataCenter.GetObjectStatus(ptz.Uuid);
                    if (unitStatus != null)
                    {
                        // The session is removed from the unit status, and the request is answered
                        // even if no status was found.
                        unitStatus.RemoveAutoAbsPtz(ReqObj.m_nSessID);
                    }

                    return OnResponseEx(ReqObj);
                }
            }

            // All remaining PTZ requests go to the monitoring manager.
            return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
        }

        /// <summary>
        /// Handles PTZ responses. An AUTO_ABS response with m_nParam equal to START becomes a
        /// PTZ_AUTO_SHARE event and is not passed on through OnResponseEx.
        /// </summary>
        private int Res_PtzControl(RequestObj ResObj)
        {
            PtzCtrl ptz = (PtzCtrl)ResObj.m_lstData[0];

            // 자동 공유 추가 (연동 제외)
            if (ptz.m_nCommand == PTZ_COMMAND.AUTO_ABS &&
                ResObj.m_nParam == (int)PTZ_ACTION.START)
            {
                EventObj eventObj = new EventObj(EVENT_TYPE.PTZ_AUTO_SHARE);
                // The event shares the response's data list instead of getting a new one.
                eventObj.m_lstData = ResObj.m_lstData;
                return OnEventEx(eventObj, new List<MAN_TYPE>() { MAN_TYPE.MGMAN_EVENT });
            }

            // 프리셋 그룹 이동
            if (ptz.m_nCommand == PTZ_COMMAND.REFLASH_PTZ_LIST && ptz.m_nAction == PTZ_ACTION.PRESET_GROUP_START)
            {
                // The second data item is the preset-group definition. It is registered with the
                // sub-view index and started for this unit, and the response is then still passed
                // on.
                PresetGroupCtrl presetGroupCtrl = (PresetGroupCtrl)ResObj.m_lstData[1];
                m_PresetGrpCtrlCenter.Add(presetGroupCtrl, ptz.m_nSubViewIndex);
                m_PresetGrpCtrlCenter.Start(ptz.Uuid);
            }

            return OnResponseEx(ResObj);
        }

        #endregion ****************************************************************

        #region [알람 출력 제어] *************************************************

        private int Res_AlarmOutCtrl(RequestObj ResObj)
        {
            // Alarm-output responses are passed on unchanged.
            return OnResponseEx(ResObj);
        }

        #endregion ****************************************************************

        #region [영상정보] *******************************************************

        private int Req2_VideoInfo(RequestObj ReqObj)
        {
            // Forwards the request to the monitoring manager and returns its result.
            return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
        }

        #endregion ****************************************************************
    } // class: SystemMan
} // namespace: DllSystemMan
