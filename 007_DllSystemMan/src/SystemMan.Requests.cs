/*
 * Handles requests for SystemMan. Each one is either answered locally from the channel tree in
 * m_DataCenter and the media agents in m_MedProvider, or passed to another manager through
 * RequestEx: mostly MANAGER_TYPE_MS_COMMUNICATION, some to MANAGER_TYPE_OPEN_API or MGMAN_MONI.
 * ReqObj.m_lstData carries both the input and the answer, so handlers read the first item, clear
 * the list and refill it. Answers are sent back through OnResponseEx, but some handlers only
 * return a RES_CODE and leave the filled ReqObj to the caller. Before forwarding,
 * Req_MediaServerConfig rewrites the XML payloads bound for a media server, and media-agent token
 * lists are locked while they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using DataCenterLib;
using CommonLib.Control;
using CommonLib.IManager;
using System.Threading;
using System.Net.NetworkInformation;
using System.IO;
using Channels = CommonLib.Channels;

using LogLib;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        #region | Request |

        /// <summary>
        /// Chooses by m_nSubCommand. GS_MEDIA_SERVER_INFO flattens every OBJ_CHANNEL unit with its
        /// subchannels, GS_MEDIA_SERVER returns one server's tree, GS_SUB_CHANNEL_AUTH_INFO goes to
        /// Req2_VideoInfo and GS_CHANNEL swaps the first item in place. Any other sub-command, and
        /// a GS_MEDIA_SERVER case that does not return inside its loop, reaches the check at the
        /// end and is forwarded to MS communication.
        /// </summary>
        int Req_GetObject(ref RequestObj ReqObj)
        {
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.GS_MEDIA_SERVER_INFO)
            {
                // Only OBJ_CHANNEL units are kept as roots. Each root's subtree is then appended,
                // so the reply lists all channels and their children in the order of the channel
                // list.
                List<BaseUnit> unitList = m_DataCenter.GetAllChannelList().FindAll( obj => obj.DataType == DATA_TYPE.OBJ_CHANNEL);

                ReqObj.m_lstData.Clear();

                // The loop casts each kept unit to Channels.BaseComponent, so every OBJ_CHANNEL
                // entry must be of that type.
                foreach (Channels.BaseComponent channel in unitList)
                {
                    List<BaseUnit> objList = m_DataCenter.GetChannelWithSubChannels(channel.Uuid);

                    foreach (BaseUnit obj in objList)
                    {
                        ReqObj.m_lstData.Add(obj);
                    }
                }

                return OnResponseEx(ReqObj);
            }
            else if(ReqObj.m_nSubCommand == SUB_REQ_TYPE.GS_MEDIA_SERVER)
            {
                // With m_nParam 1 the first item only names a unit by Uuid. The reply becomes that
                // unit's subtree from GetChannelWithSubChannels, with no grouping or chunking.
                if (ReqObj.m_nParam == 1 && ReqObj.m_lstData.Count > 0)
                {
                    List<BaseUnit> subList = m_DataCenter.GetChannelWithSubChannels(((BaseUnit)ReqObj.m_lstData[0]).Uuid);

                    ReqObj.m_lstData.Clear();

                    foreach (BaseUnit subUnit in subList)
                    {
                        ReqObj.m_lstData.Add(subUnit);
                    }

                    return OnResponseEx(ReqObj);
                }

                // With m_nParam 5 the request is answered unchanged, with the caller's own data
                // echoed back.
                if (ReqObj.m_nParam == 5 && ReqObj.m_lstData.Count > 0)
                {
                    return OnResponseEx(ReqObj);
                }

                // In every other m_nParam case the first item is taken as the recording server, so
                // the list must hold at least one Channels.BaseComponent.
                Channels.BaseComponent recordServer = (Channels.BaseComponent)ReqObj.m_lstData[0];
                List<BaseUnit> apList = new List<BaseUnit>();
                List < BaseUnit > apCamList = new List<BaseUnit>();
                List<BaseUnit> camList = new List<BaseUnit>();
                apList = m_DataCenter.GetChannelWithSubChannels(recordServer.Uuid);
                // The server's direct subtree is split by DataType: channels become group headers
                // and devices become their members.
                apCamList = apList.FindAll(obj => obj.DataType == DATA_TYPE.OBJ_CHANNEL);
                camList = apList.FindAll(obj => obj.DataType == DATA_TYPE.OBJ_DEVICE);

                uint nLength = 0;
                uint nTotalLength = 0;

                List<BaseObj> retList = new List<BaseObj>();
                // Builds the reply as each channel followed by the devices whose ParentUuid equals
                // its Uuid. Channels A and B with devices a1 (under A), b1 (under B) and x (under
                // neither) give A, a1, B, b1; x is left out.
                foreach (BaseUnit apCamInfo in apCamList)
                {
                    List<BaseUnit> camsInApCam = new List<BaseUnit>();
                    camsInApCam = camList.FindAll(obj => obj.ParentUuid == apCamInfo.Uuid);

                    retList.Add(apCamInfo);
                    retList.AddRange(camsInApCam);
                }

                nLength = (uint)retList.Count;

                nTotalLength = nLength;

                ReqObj.m_lstData.Clear();

                // The requestor is read before any partial response, so it can be pushed back
                // after each chunk.
                CommonLib.MAN_TYPE manType = ReqObj.PeekLastManType();
                foreach (BaseObj obj in retList)
                {
                    ReqObj.m_lstData.Add(obj);

                    if (ReqObj.m_lstData.Count >= 100)
                    {
                        nTotalLength = nTotalLength - (uint)ReqObj.m_lstData.Count;
                        ReqObj.m_nResCode = RES_CODE.R_CHANNEL_LIST;
                        OnResponseEx(ReqObj);
                        ReqObj.PushRequestor(manType);
                        ReqObj.m_lstData.Clear();
                    }

                    // The last chunk is the one whose size equals what remains, and it is sent
                    // with R_SUCCESS. For 250 items: 100 (R_CHANNEL_LIST), 100 (R_CHANNEL_LIST),
                    // then 50 when 50 == 50 (R_SUCCESS). For exactly 100 items the chunk empties
                    // the count to 0, so an empty R_SUCCESS reply follows. With no items the list
                    // stays empty and the check at the end answers R_INVALID_PARAMETER.
                    if (nTotalLength == ReqObj.m_lstData.Count)
                    {
                        ReqObj.m_nResCode = RES_CODE.R_SUCCESS;
                        return OnResponseEx(ReqObj);
                    }
                }
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.GS_SUB_CHANNEL_AUTH_INFO)
            {
                return Req2_VideoInfo(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.GS_CHANNEL)
            {
                // Looks up the channel named by the first item's Uuid and casts the result to
                // CameraEx, so a found channel must be a CameraEx. On a miss the caller's item
                // stays in place. The code returns R_SUCCESS without OnResponseEx, so the caller
                // reads the result from ReqObj.
                CameraEx channel = (CameraEx)m_DataCenter.GetChannel(((BaseUnit)ReqObj.m_lstData[0]).Uuid);
                if (channel != null)
                {
                    ReqObj.m_lstData[0] = channel;
                }

                return (int)RES_CODE.R_SUCCESS;
            }

            // Only requests whose first item is an OBJ_CHANNEL, or an OBJ_DEVICE with ChannelType
            // CH_1394, are forwarded. An empty list or any other first item is answered at once
            // with R_INVALID_PARAMETER.
            if (ReqObj.m_lstData.Count == 0
                || (ReqObj.m_lstData[0].DataType != DATA_TYPE.OBJ_CHANNEL
                && !(ReqObj.m_lstData[0].DataType == DATA_TYPE.OBJ_DEVICE && ((BaseUnit)ReqObj.m_lstData[0]).ChannelType == CHANNEL_TYPE.CH_1394)))
            {
                ReqObj.m_nResCode = RES_CODE.R_INVALID_PARAMETER;
                return OnResponseEx(ReqObj);
            }

            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// Opening is handled entirely by the media provider, which also owns the response.
        /// </summary>
        int Req_MediaOpen(ref RequestObj ReqObj)
        {
            return m_MedProvider.Req_MediaOpen(ref ReqObj);
        }

        /// <summary>
        /// An ST_DMB close is acknowledged here without going to the media provider. All other
        /// stream types are closed by m_MedProvider.
        /// </summary>
        int Req_MediaClose(RequestObj ReqObj)
        {
            MediaReq mediaReq = (MediaReq)ReqObj.m_lstData[0];
            if (mediaReq.m_nStreamType == STREAM_TYPE.ST_DMB)
            {
                return OnResponseEx(ReqObj);
            }

            return m_MedProvider.Req_MediaClose(ReqObj);
        }

        /// <summary>
        /// Prepares an authority search before forwarding it to MS communication. The steps are:
        /// check the item, remap the Uuid for the video renderer, fill in the extra passwords, and
        /// for GS_MEDIA_SERVER_PARENT_INFO close this session's streams first.
        /// </summary>
        int Req_SearchAuthority(RequestObj ReqObj)
        {
            SearchAuthority searchAuth = (SearchAuthority)ReqObj.m_lstData[0];

            // A null first item is answered with R_INVALID_PARAMETER. An empty list instead throws
            // at the indexer above.
            if (searchAuth == null)
            {
                ReqObj.m_nResCode = RES_CODE.R_INVALID_PARAMETER;
                return OnResponseEx(ReqObj);
            }

            // When the requestor is the video renderer, searchAuth.Uuid names a device. It is
            // replaced with that device's ParentUuid so the later steps work on the parent
            // channel. An unknown device ends with R_INVALID_PARAMETER.
            if (ReqObj.PeekLastManType() == MAN_TYPE.MANAGER_TYPE_VIDEO_RENDERER)
            {
                BaseUnit device = m_DataCenter.GetChannel( searchAuth.Uuid );
                if(device == null)
                {
                    ReqObj.m_nResCode = RES_CODE.R_INVALID_PARAMETER;
                    return OnResponseEx(ReqObj);
                }

                searchAuth.Uuid = device.ParentUuid;
            }

            // AdditionalPasswordList Setting
            // Client가 채널만(Device Module) 넘겨주면 Check Password전에 Add Password추가
            if ((searchAuth.m_MultiPasswordInfo.AdditionalPasswordList == null || searchAuth.m_MultiPasswordInfo.AdditionalPasswordList.Count == 0))
            {
                // The channel's additional passwords are copied only when the caller sent none and
                // the Uuid resolves to an OBJ_CHANNEL. Copying stops at the first null or empty
                // entry, so ["p1","p2","","p4"] adds only p1 and p2.
                BaseUnit device = m_DataCenter.GetChannel( searchAuth.Uuid );
                if (device != null
                     && device.DataType == CommonLib.DATA_TYPE.OBJ_CHANNEL )
                {
                    if (searchAuth.m_MultiPasswordInfo.AdditionalPasswordList == null)
                        searchAuth.m_MultiPasswordInfo.AdditionalPasswordList = new List<string>();

                    foreach (string strAdditionalPassword in ((Channels.BaseComponent)device).NetInfo.m_arrAdditionalPassword)
                    {
                        if (string.IsNullOrEmpty(strAdditionalPassword)) break;
                        searchAuth.m_MultiPasswordInfo.AdditionalPasswordList.Add(strAdditionalPassword);
                    }
                }
            }

            // For this sub-command, every P2P or snapshot stream that this session holds on the
            // device's media agents is closed before the request is forwarded.
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.GS_MEDIA_SERVER_PARENT_INFO)
            {
                List<MediaAgent> lstMediaAgent = m_MedProvider.GetMediaAgentWithDeviceUuid(searchAuth.Uuid);
                if (lstMediaAgent != null)
                {
                    foreach (MediaAgent mediaAgent in lstMediaAgent)
                    {
                        if (mediaAgent.m_nStreamType == STREAM_TYPE.ST_P2P || mediaAgent.m_nStreamType == STREAM_TYPE.ST_SNAPSHOT)
                        {
                            if (mediaAgent.m_lstToken != null)
                            {
                                // The token list is copied to an array under its lock, and the
                                // array is what the loop walks. Req_MediaClose is still called
                                // while the lock is held.
                                lock (mediaAgent.m_lstToken)
                                {
                                    MediaToken[] tokenArray = new MediaToken[mediaAgent.m_lstToken.Count];
                                    mediaAgent.m_lstToken.CopyTo(tokenArray);

                                    foreach (MediaToken token in tokenArray)
                                    {
                                        // Each token owned by this session yields its own
                                        // REQ_CLOSE request. The request gets a fresh sequence id,
                                        // m_nParam 0 and the same m_nSessID, with a MediaReq built
                                        // from the agent's stream and protocol fields.
                                        if (token.m_nSessID == ReqObj.m_nSessID)
                                        {
                                            MediaReq mediaReq = new MediaReq();
                                            mediaReq.m_nMediaID = token.m_nMediaID;
                                            mediaReq.ParentUuid = mediaAgent.m_DeviceUuid;
                                            mediaReq.Uuid = mediaAgent.m_CamUuid;
                                            mediaReq.m_nProfile = mediaAgent.m_nVideoProfile;
                                            mediaReq.m_nAgentMID = mediaAgent.m_nAgentMID;
                                            mediaReq.m_nStreamType = mediaAgent.m_nStreamType;
                                            mediaReq.m_nPtclType = mediaAgent.m_nPtclType;

                                            RequestObj ReqObjMediaClose = new RequestObj(REQ_TYPE.REQ_CLOSE);
                                            ReqObjMediaClose.m_nSeqID = GetNextSeqID();
                                            ReqObjMediaClose.m_nParam = 0;
                                            ReqObjMediaClose.m_nSessID = ReqObj.m_nSessID;
                                            ReqObjMediaClose.m_lstData.Add(mediaReq);

                                            m_MedProvider.Req_MediaClose(ReqObjMediaClose);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The search is forwarded whether or not any stream was closed.
            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// The release needs no local work and is passed straight to MS communication.
        /// </summary>
        int Req_SearchAuthorityRelease(RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// Answers in place with one MediaReq for each viewer of the camera's streams.
        /// </summary>
        int Req_StreamingInfo(ref RequestObj ReqObj)
        {
            // An empty list returns R_INVALID_PARAMETER without calling OnResponseEx.
            if (ReqObj.m_lstData.Count == 0)
                return (int)RES_CODE.R_INVALID_PARAMETER;

            // The camera Uuid is read before the list is cleared, because the list is then reused
            // for the answer.
            Guid camUuid = ReqObj.m_lstData[0].Uuid;
            ReqObj.m_lstData.Clear();
            foreach (MediaAgent mediaAgent in m_MedProvider.GetMediaAgentWithCameraUuid(camUuid))
            {
                lock (mediaAgent.m_lstToken)
                {
                    // Each token gives one MediaReq, so two viewers on one agent give two entries.
                    // Stream and protocol type come from the token, while the Req_SearchAuthority
                    // close request takes them from the agent.
                    foreach (MediaToken token in mediaAgent.m_lstToken)
                    {
                        MediaReq mediaReq = new MediaReq();
                        mediaReq.m_nMediaID = token.m_nMediaID;
                        mediaReq.ParentUuid = mediaAgent.m_DeviceUuid;
                        mediaReq.Uuid = mediaAgent.m_CamUuid;
                        mediaReq.m_nProfile = mediaAgent.m_nVideoProfile;
                        mediaReq.m_nAgentMID = mediaAgent.m_nAgentMID;
                        mediaReq.m_nStreamType = token.m_nStreamType;
                        mediaReq.m_nPtclType = token.m_nPtclType;
                        ReqObj.m_lstData.Add(mediaReq);
                    }
                }
            }
            return (int)RES_CODE.R_SUCCESS;
        }

        /// <summary>
        /// Answers in place with the camera's TalkInfo when one of its streams is talking.
        /// </summary>
        int Req_TalkInfo(ref RequestObj ReqObj)
        {
            // Like Req_StreamingInfo, an empty list returns R_INVALID_PARAMETER and no response is
            // sent.
            if (ReqObj.m_lstData.Count == 0)
                return (int)RES_CODE.R_INVALID_PARAMETER;

            Guid camUuid = ReqObj.m_lstData[0].Uuid;
            ReqObj.m_lstData.Clear();
            foreach (MediaAgent mediaAgent in m_MedProvider.GetMediaAgentWithCameraUuid(camUuid))
            {
                lock (mediaAgent.m_lstToken)
                {
                    // Stops at the first agent with any talking token, so at most one TalkInfo is
                    // added. If no stream is talking, the list stays empty and the result is still
                    // R_SUCCESS.
                    if (mediaAgent.m_lstToken.Exists(token => token.m_bTalk))
                    {
                        TalkInfo talkInfo = new TalkInfo();
                        talkInfo.m_CameraUuid = camUuid;
                        ReqObj.m_lstData.Add(talkInfo);
                        return (int)RES_CODE.R_SUCCESS;
                    }
                }
            }
            return (int)RES_CODE.R_SUCCESS;
        }

        /// <summary>
        /// Control of open media is delegated wholly to the media provider.
        /// </summary>
        int Req_MediaControl(RequestObj ReqObj)
        {
            return m_MedProvider.Req_MediaControl(ReqObj);
        }
        /// <summary>
        /// Talk requests are forwarded unchanged to MS communication.
        /// </summary>
        int Req_MediaTalk(RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// Device I/O goes to MGMAN_MONI, unlike most requests here.
        /// </summary>
        int Req_DeviceIo(RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.MGMAN_MONI);
        }

        /// <summary>
        /// Recording control is forwarded only for a known channel of type CH_1394. Unknown or
        /// other channels get R_INVALID_PARAMETER, and the first item must be a MediaCtrl.
        /// </summary>
        int Req_DeviceRecord(RequestObj ReqObj)
        {
            MediaCtrl ctrl = (MediaCtrl)ReqObj.m_lstData[0];

            BaseUnit device = m_DataCenter.GetChannel(ctrl.Uuid);
            if (device == null || device.ChannelType != CHANNEL_TYPE.CH_1394)
            {
                ReqObj.m_nResCode = RES_CODE.R_INVALID_PARAMETER;
                return OnResponseEx(ReqObj);
            }
            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// The first item must be a SwUpgrade.
        /// </summary>
        int Req_SwUpload( RequestObj ReqObj )
        {
            SwUpgrade camUpgrade = (SwUpgrade)ReqObj.m_lstData[0];

            // A request that already carries R_SUCCESS_AUTH is sent back through OnResponseEx and
            // is not forwarded again.
            if (ReqObj.m_nResCode == RES_CODE.R_SUCCESS_AUTH)
            {
                return OnResponseEx(ReqObj);
            }

            // An upgrade with channel type CH_NONE is answered here and is not forwarded.
            if (camUpgrade.m_nChannelType == CHANNEL_TYPE.CH_NONE)
            {
                return OnResponseEx(ReqObj);
            }

            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// The type check uses GetType, so only an exact CfgInitilize passes and subclasses are
        /// rejected with R_CONTROL_INVALID_CHANNEL_TYPE. On success the service is stopped and
        /// R_SUCCESS is returned without OnResponseEx.
        /// </summary>
        int Req_ConfigInitialize(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData[0].GetType() != typeof(CfgInitilize))
            {
                return (int)CommonLib.RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
            }

            StopService();

            return (int)RES_CODE.R_SUCCESS;
        }

        int Req_ConfigImport(RequestObj ReqObj)
        {
            CfgImport cfgImport = (CfgImport)ReqObj.m_lstData[0];

            // With CH_NONE the import is handled locally. The subsystem service is stopped through
            // a new REQ_SUBSYS_SVC_STOP request first, then StopService runs. Every other channel
            // type is forwarded.
            if (cfgImport.m_nChannelType == CHANNEL_TYPE.CH_NONE)
            {
                Req_ServiceStop(new RequestObj(CommonLib.REQ_TYPE.REQ_SUBSYS_SVC_STOP));
                StopService();

                return (int)RES_CODE.R_SUCCESS;
            }

            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// Export is always forwarded, and the first item must cast to CfgExport.
        /// </summary>
        int Req_ConfigExport(RequestObj ReqObj)
        {
            CfgExport cfgExport = (CfgExport)ReqObj.m_lstData[0];

            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        /// <summary>
        /// RTSP authority is resolved by the open API manager, and its result is returned as is.
        /// </summary>
        int Req_RtspAuthority(RequestObj ReqObj)
        {
            int nResult = RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_OPEN_API);
    
            return nResult;
        }
        /// <summary>
        /// SNMP queries go to MS communication, and their replies pass through Res_GetSnmp back to
        /// the requestor unchanged.
        /// </summary>
        int Req_GetSnmp(RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
        }

        int Res_GetSnmp(RequestObj ReqObj)
        {
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Only checks that the camera named by cameraUuid exists. The code is returned directly
        /// and no response is sent.
        /// </summary>
        int Req_RtspInfo(RequestObj ReqObj)
        {
            RtspInfo rtspInfo = (RtspInfo)ReqObj.m_lstData[0];

            if (m_DataCenter.GetChannel(rtspInfo.cameraUuid) == null)
                return (int)RES_CODE.R_INVALID_PARAMETER;

            return (int)RES_CODE.R_SUCCESS;
        }

        
        /// <summary>
        /// DDNS registration is handled by the open API manager.
        /// </summary>
        int Req_DdnsRegister(RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_OPEN_API);
        }

		/// <summary>
		/// Converts device browse and install requests into REQ_MS_COMMAND requests carrying a
		/// MediaServerConfig with an XML payload. It also expands the schedule-group query, and it
		/// rewrites the payload of some media-server commands before forwarding.
		/// </summary>
		int Req_MediaServerConfig(RequestObj ReqObj)
		{
			if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_BROWSE)
			{
                // A new REQ_MS_COMMAND object is built and forwarded in place of the incoming
                // ReqObj. The only thing it carries is the config, addressed by the scan's Uuid.
                DeviceIpScan scan = (DeviceIpScan)ReqObj.m_lstData[0];

				MediaServerConfig config = new MediaServerConfig();
				config.m_nMsCommand = 31;
				config.m_nMsSubCommand = (uint)DataManMS.Enumerations.VNPE_SUB_COMMAND_ID.GetIpScanInfo;

				AutoScan scanMS = ConvertLib.MediaServerConverter.ConvDeviceIpScanMS(scan);
				config.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<AutoScan>(scanMS);

                RequestObj ReqObjDevBrowse = new RequestObj(REQ_TYPE.REQ_MS_COMMAND);
                config.Uuid = scan.Uuid;

                ReqObjDevBrowse.m_lstData.Add(config);

                return RequestEx(ref ReqObjDevBrowse, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
			}
            else if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_INSTALL)
            {
                // Install follows the same pattern as browse: convert the item, serialize it as
                // MsDeviceIpInstall XML, and forward a new REQ_MS_COMMAND addressed by
                // install.Uuid.
                DeviceIpInstall install = (DeviceIpInstall)ReqObj.m_lstData[0];

                MediaServerConfig config = new MediaServerConfig();
                config.m_nMsCommand = 32;
                config.m_nMsSubCommand = (uint)DataManMS.Enumerations.VNPE_SUB_COMMAND_ID.InstallNetDevice;

                MsDeviceIpInstall installMS = ConvertLib.MediaServerConverter.ConvertMsDeviceIpInstall(install);
                config.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<MsDeviceIpInstall>(installMS);

                RequestObj ReqObjDevInstall = new RequestObj(REQ_TYPE.REQ_MS_COMMAND);
                config.Uuid = install.Uuid;
                ReqObjDevInstall.m_lstData.Add(config);

                return RequestEx(ref ReqObjDevInstall, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
            }
            else if( ReqObj.m_nCommand == REQ_TYPE.REQ_MS_COMMAND )
            {
                if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.GS_MEDIA_SERVER_RECORD_SCHEDULE_GROUP)
                {
                    // Every CH_RECORDING_SERVER entry is cast to Channels.Recorder, and only
                    // cloud-record recorders are kept. Each kept recorder gets its own schedule
                    // request, and the original request is answered with R_SUCCESS and is not
                    // forwarded.
                    List<BaseUnit> recorderList = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_RECORDING_SERVER).FindAll(obj => ( (Channels.Recorder)obj ).RecorderType == Channels.RECORDER_TYPE.REC_CLOUD_RECORD);

                    foreach (Channels.BaseComponent recorderInfo in recorderList)
                    {
                        Req_GetMediaServerSchedule(recorderInfo.Uuid);
                    }

                    return (int)RES_CODE.R_SUCCESS;
                }
                else
                {
                    // In all other cases the first item must be a MediaServerConfig. Its XML may
                    // be rewritten below before the request reaches the forward at the end.
                    CommonLib.Control.MediaServerConfig mediaConfig = (CommonLib.Control.MediaServerConfig)ReqObj.m_lstData[0];
                    if (mediaConfig.m_nMsCommand == (uint)DataManMS.Enumerations.VNPE_COMMAND_ID.VNPE_CMD_RECORD)
                    {
                        if (mediaConfig.m_nMsSubCommand == (uint)DataManMS.Enumerations.VNPE_SUB_COMMAND_ID.RecordSetting)
                        {
                            #region SET RecordInfo
                            if (mediaConfig.m_strXmlData != null)
                            {
                                // RecordInfo[0] is read, so the payload must contain at least one
                                // RecordInfo.
                                ObjectList replyInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(mediaConfig.m_strXmlData);
                                RecordInfo recInfo = replyInfo.RecordInfo[0];

                                if (recInfo != null)
                                {
                                    // A non-empty RecEncryptKey is replaced with the result of
                                    // StrongPW.DecryptPW before the list is serialized again for
                                    // forwarding.
                                    if (!string.IsNullOrEmpty( recInfo.RecEncryptKey ))
                                    {
                                        StrongPW pwChecker = new StrongPW();
                                        recInfo.RecEncryptKey = pwChecker.DecryptPW(pwChecker.GetByte(recInfo.RecEncryptKey));
                                    }

                                    mediaConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>(replyInfo);
                                }
                            }
                            #endregion
                        }
                        else if (mediaConfig.m_nMsSubCommand == 70)
                        {
                            #region SSL Certification Info Update

                            // The SSL configuration is edited only when UseSSL is non-zero and
                            // m_nParam is 0. With any other m_nParam the payload is forwarded
                            // unchanged, and a payload with no MsSSLCfg is only logged.
                            if (mediaConfig.m_strXmlData != null)
                            {
                                ObjectList objList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(mediaConfig.m_strXmlData);

                                if (objList.MsSSLCfg != null && objList.MsSSLCfg.Length > 0)
                                {
                                    MsSSLCfg msSSLCfg = new MsSSLCfg();
                                    // The new instance is replaced at once by the list's first
                                    // element. Edits to msSSLCfg therefore change objList itself,
                                    // which is why serializing objList later carries them.
                                    msSSLCfg = objList.MsSSLCfg[0];
                                    if (msSSLCfg.UseSSL != 0)
                                    {
                                        #region SSL 사용 값이 설정되 있으면 (MS가 SSL 사용하도록)
                                        if (ReqObj.m_nParam == 0)
                                        {
                                            #region 서버에서 SSL 사용 설정 확인 안되면 SSL 사용 못하도록
                                            // The first CH_MANAGEMENT_SERVER entry decides the
                                            // setting, so at least one management server must
                                            // exist and it must be a Channels.ManagementServer. If
                                            // its m_bUseSSL is off, UseSSL is forced to 0.
                                            List<BaseUnit> msList = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_MANAGEMENT_SERVER);
                                            bool serverUseSSL = ((Channels.ManagementServer)msList[0]).NetInfo.m_bUseSSL;
                                            if (serverUseSSL == false)
                                            {
                                                msSSLCfg.UseSSL = 0;
                                                LogLib.LogManager.OutputDebugString(1, this, string.Format("[ERROR] [CMD({0}/{1}) VNP_CMD({2}/{3}),SEQ({4}),SessID({5}),ReqMan({6})] : UUID({7}) Can not use SSL, Server Not Use SSL)", ReqObj.m_nCommand, ReqObj.m_nSubCommand, mediaConfig.m_nMsCommand, mediaConfig.m_nMsSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), mediaConfig.Uuid));
                                            }
                                            else
                                            #endregion
                                            {
                                                #region Certificate 파일 읽어서 전송용 Data에 Setting
                                                // When the server allows SSL, the certificate file
                                                // is attached. Its size goes into CertFileSize and
                                                // its bytes into m_btMsBinaryData. If the file is
                                                // missing, UseSSL is forced to 0 instead.
                                                if (File.Exists(CommonLib.DEF_VALUE.CERTIFICATION_FILENAME))
                                                {
                                                    FileInfo cert = new FileInfo(CommonLib.DEF_VALUE.CERTIFICATION_FILENAME);
                                                    // Convert.ToUInt32 throws OverflowException for a
                                                    // file larger than uint.MaxValue, and ReadBytes
                                                    // takes the length cast to int.
                                                    msSSLCfg.CertFileSize = Convert.ToUInt32(cert.Length);

                                                    using (FileStream fileStream = new FileStream(CommonLib.DEF_VALUE.CERTIFICATION_FILENAME, FileMode.Open, FileAccess.Read))
                                                    using (BinaryReader binaryReader = new BinaryReader(fileStream))
                                                    {
                                                        mediaConfig.m_btMsBinaryData = binaryReader.ReadBytes((int)fileStream.Length);
                                                    }
                                                }
                                                else
                                                {
                                                    msSSLCfg.UseSSL = 0;
                                                    LogLib.LogManager.OutputDebugString(1, this, string.Format("[ERROR] [CMD({0}/{1}) VNP_CMD({2}/{3}),SEQ({4}),SessID({5}),ReqMan({6})] : UUID({7}) Can not use SSL, Can not find Certification file)", ReqObj.m_nCommand, ReqObj.m_nSubCommand, mediaConfig.m_nMsCommand, mediaConfig.m_nMsSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), mediaConfig.Uuid));
                                                }
                                                #endregion
                                            }

                                            // The XML is serialized again on every m_nParam 0
                                            // path, so a forced UseSSL of 0 reaches the media
                                            // server along with an attached certificate.
                                            mediaConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>(objList);
                                        }
                                        #endregion
                                    }
                                }
                                else
                                {
                                    LogLib.LogManager.OutputDebugString(1, this, string.Format("[ERROR] [CMD({0}/{1}) VNP_CMD({2}/{3}),SEQ({4}),SessID({5}),ReqMan({6})] : UUID({7}) No SSLCfg data)", ReqObj.m_nCommand, ReqObj.m_nSubCommand, mediaConfig.m_nMsCommand, mediaConfig.m_nMsSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), mediaConfig.Uuid));
                                }
                            }

                            #endregion
                        }
                    }
                    else if (mediaConfig.m_nMsCommand == (uint)DataManMS.Enumerations.VNPE_COMMAND_ID.VNPE_CMD_SOFTWARE)
                    {
                        #region SwUpgrade - 추가 인자가 포함된 경우 - FTP Thread 처리를 위해 OID 값을 채워준다
                        // For software commands the payload must be present and DbGuid must parse
                        // as a Guid; otherwise the request is answered with
                        // R_CONTROL_INVALID_CHANNEL_TYPE and not forwarded. When the camera is
                        // found and holds an OID temp parameter, the OID is written into the XML.
                        // A missing camera or OID leaves the payload unchanged but still forwards
                        // it.
                        if (mediaConfig.m_strXmlData != null)
                        {
                            MsSwUpgrade msUpgrade = XmlLib.XMLSerializeManager.DeserializeObject<MsSwUpgrade>(mediaConfig.m_strXmlData);
                            Guid camUuid;

                            if (Guid.TryParse(msUpgrade.DbGuid, out camUuid) == true)
                            {
                                BaseUnit camInfo;
                                camInfo = m_DataCenter.GetChannel(camUuid);

                                if (camInfo != null && camInfo.m_lstTempParam.TryGetValue(TEMP_PARAM_KEY.OID, out string strOID) == true)
                                {
                                    msUpgrade.OID = strOID;
                                    mediaConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString(msUpgrade);
                                }
                            }
                            else
                            {
                                ReqObj.m_nResCode = RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
                                LogLib.LogManager.OutputDebugString(3, this, string.Format("[ERROR] Req_MediaServerConfig UUID({0}), CMD({1}) RES({2}) CamUuid({3}) - invalid uuid", mediaConfig.Uuid, mediaConfig.m_nMsCommand, ReqObj.m_nResCode, msUpgrade.DbGuid));
                                return OnResponseEx(ReqObj);
                            }
                        }
                        else
                        {
                            ReqObj.m_nResCode = RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
                            LogLib.LogManager.OutputDebugString(3, this, string.Format("[ERROR] Req_MediaServerConfig UUID({0}), CMD({1}) RES({2}) - xml binary is null", mediaConfig.Uuid, mediaConfig.m_nMsCommand, ReqObj.m_nResCode));
                            return OnResponseEx(ReqObj);
                        }
                        #endregion
                    }
                    else if (mediaConfig.m_nMsCommand == (uint)DataManMS.Enumerations.VNPE_COMMAND_ID.VNPE_CMD_CONFIG_IMPORT)
                    {
                        #region CONFIG_IMPORT - 추가 인자가 포함된 경우 - FTP Thread 처리를 위해 OID 값을 채워준다
                        // Config import uses the same OID insertion and the same rejection rules
                        // as the software command, applied to MsCamCfgImport.
                        if (mediaConfig.m_strXmlData != null)
                        {
                            MsCamCfgImport msCamCfgImport = XmlLib.XMLSerializeManager.DeserializeObject<MsCamCfgImport>(mediaConfig.m_strXmlData);
                            Guid camUuid;

                            if (Guid.TryParse(msCamCfgImport.DbGuid, out camUuid) == true)
                            {
                                BaseUnit camInfo;
                                camInfo = m_DataCenter.GetChannel(camUuid);

                                if (camInfo != null && camInfo.m_lstTempParam.TryGetValue(TEMP_PARAM_KEY.OID, out string strOID) == true)
                                {
                                    msCamCfgImport.OID = strOID;
                                    mediaConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString(msCamCfgImport);
                                }
                            }
                            else
                            {
                                ReqObj.m_nResCode = RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
                                LogLib.LogManager.OutputDebugString(3, this, string.Format("[ERROR] Req_MediaServerConfig UUID({0}), CMD({1}) RES({2}) CamUuid({3}) - invalid uuid", mediaConfig.Uuid, mediaConfig.m_nMsCommand, ReqObj.m_nResCode, msCamCfgImport.DbGuid));
                                return OnResponseEx(ReqObj);
                            }
                        }
                        else
                        {
                            ReqObj.m_nResCode = RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
                            LogLib.LogManager.OutputDebugString(3, this, string.Format("[ERROR] Req_MediaServerConfig UUID({0}), CMD({1}) RES({2}) - xml binary is null", mediaConfig.Uuid, mediaConfig.m_nMsCommand, ReqObj.m_nResCode));
                            return OnResponseEx(ReqObj);
                        }
                        #endregion
                    }
                    else if (mediaConfig.m_nMsCommand == (uint)DataManMS.Enumerations.VNPE_COMMAND_ID.VNPE_CMD_CONFIG_EXPORT)
                    {
                        #region CONFIG_EXPORT - 추가 인자가 포함된 경우 - FTP Thread 처리를 위해 OID 값을 채워준다
                        // Config export repeats that pattern for MsCamCfgExport.
                        if (mediaConfig.m_strXmlData != null)
                        {
                            MsCamCfgExport msCamCfgExport = XmlLib.XMLSerializeManager.DeserializeObject<MsCamCfgExport>(mediaConfig.m_strXmlData);
                            Guid camUuid;

                            if (Guid.TryParse(msCamCfgExport.DbGuid, out camUuid) == true)
                            {
                                BaseUnit camInfo;
                                camInfo = m_DataCenter.GetChannel(camUuid);

                                if (camInfo != null && camInfo.m_lstTempParam.TryGetValue(TEMP_PARAM_KEY.OID, out string strOID) == true)
                                {
                                    msCamCfgExport.OID = strOID;
                                    mediaConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString(msCamCfgExport);
                                }
                            }
                            else
                            {
                                ReqObj.m_nResCode = RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
                                LogLib.LogManager.OutputDebugString(3, this, string.Format("[ERROR] Req_MediaServerConfig UUID({0}), CMD({1}) RES({2}) CamUuid({3}) - invalid uuid", mediaConfig.Uuid, mediaConfig.m_nMsCommand, ReqObj.m_nResCode, msCamCfgExport.DbGuid));
                                return OnResponseEx(ReqObj);
                            }
                        }
                        else
                        {
                            ReqObj.m_nResCode = RES_CODE.R_CONTROL_INVALID_CHANNEL_TYPE;
                            LogLib.LogManager.OutputDebugString(3, this, string.Format("[ERROR] Req_MediaServerConfig UUID({0}), CMD({1}) RES({2}) - xml binary is null", mediaConfig.Uuid, mediaConfig.m_nMsCommand, ReqObj.m_nResCode));
                            return OnResponseEx(ReqObj);
                        }
                        #endregion
                    }
                }
            }

			// Every branch that did not return earlier forwards the original ReqObj, including any
			// payload rewritten above.
			return RequestEx(ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION);
		}

		/// <summary>
		/// Replies are routed by sub-command. GetMediaServerSchedule replies go to
		/// Res_GetMediaServerSchedule, and all others go back to the requestor unchanged. Casting
		/// the raw sub-command to the enum does not throw for unknown values, which simply fall
		/// through.
		/// </summary>
		int Res_MediaServerConfig(RequestObj ResObj)
		{
			MediaServerConfig config = (MediaServerConfig)ResObj.m_lstData[0];

			DataManMS.Enumerations.VNPE_SUB_COMMAND_ID subCmd = (DataManMS.Enumerations.VNPE_SUB_COMMAND_ID)config.m_nMsSubCommand;
			if (subCmd == DataManMS.Enumerations.VNPE_SUB_COMMAND_ID.GetMediaServerSchedule) 
			{
				return Res_GetMediaServerSchedule(ResObj);
			}

			return OnResponseEx(ResObj);
		}

        /// <summary>
        /// Defog requests are forwarded unchanged to MS communication.
        /// </summary>
        int Req_Defog( RequestObj ReqObj )
        {
            return RequestEx( ref ReqObj, MAN_TYPE.MANAGER_TYPE_MS_COMMUNICATION );
        }

        #endregion
    }
}
