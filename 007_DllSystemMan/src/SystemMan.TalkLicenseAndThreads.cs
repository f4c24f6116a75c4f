/*
 * Handles several SystemMan events, requests and responses, and runs its background loops.
 * Media-server config events either copy a camera's video profile numbers from status XML or
 * request video info from a connected recorder. License events and requests switch the transcoder
 * license on a media gateway and notify the other managers. A talk request starts a stream, and
 * the matching control response creates or removes the AudioCapture in m_lstAudioCapture, which is
 * given OnTalkMediaData as its callback. ThreadWork drains m_qRecvData into Event and Response,
 * ThreadGetAutoAbsPtz resends auto-pan commands every 2.5 seconds, and TimerWebServerMgmt rechecks
 * the web server port on a one-shot timer that re-arms itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using DataCenterLib;
using DataManMS;
using DataManMS.Enumerations;
using LogLib;
using XmlLib;
using CONNECTION_STATUS = CommonLib.ENTITY_STATUS;

namespace DllSystemMan
{
	public partial class SystemMan : BaseMan
	{
		/// <summary>
		/// Passes the event on to the request side without reading its data.
		/// </summary>
		private int Evt_MediaCovert(EventObj EvtObj)
		{
			return this.OnEventEx(EvtObj, new List<MAN_TYPE>
			{
				MAN_TYPE.MAN_EX_REQ_SIDE
			});
		}

		/// <summary>
		/// Like Evt_MediaCovert, this forwards the event unchanged to the request side.
		/// </summary>
		private int Evt_CameraOff(EventObj EvtObj)
		{
			return this.OnEventEx(EvtObj, new List<MAN_TYPE>
			{
				MAN_TYPE.MAN_EX_REQ_SIDE
			});
		}

		private int Evt_MediaServerConfig(EventObj EvtObj)
		{
			// Index 0 must hold a MediaServerConfig, or the cast throws. A null entry skips all
			// handling and returns 0 without forwarding.
			MediaServerConfig mediaServerConfig = (MediaServerConfig)EvtObj.m_lstData[0];
			if (mediaServerConfig != null)
			{
				LogManager.OutputDebugString(1, this, string.Format("[INFO] Evt_MediaServerConfig() CMD({0}/{1}), MSCMD({2}/{3}) UUID({4})", new object[]
				{
					EvtObj.m_nCommand,
					EvtObj.m_nSubCommand,
					(VNPE_COMMAND_ID)mediaServerConfig.m_nMsCommand,
					(VNPE_SUB_COMMAND_ID)mediaServerConfig.m_nMsSubCommand,
					EvtObj.m_Uuid
				}));
				// Only command 8 is handled here, and any other command goes straight to the event
				// side. Within command 8, every sub-command except SEND_VIDEO_PROFILE_INFO ends by
				// forwarding the original event. SEND_VIDEO_PROFILE_INFO instead requests video
				// info from the recorder and returns 0 without forwarding.
				if (mediaServerConfig.m_nMsCommand == 8U)
				{
					VNPE_SUB_COMMAND_ID nMsSubCommand = (VNPE_SUB_COMMAND_ID)mediaServerConfig.m_nMsSubCommand;
					if (nMsSubCommand != VNPE_SUB_COMMAND_ID.VNPE_SUB_COMMAND_SEND_VIDEO_PROFILE_INFO)
					{
						if (nMsSubCommand == VNPE_SUB_COMMAND_ID.VNPE_SUB_COMMAND_DASHERD_STATUS)
						{
							// Only the first MsCamera entry of the status XML is used, and its
							// DbGuid selects the channel. If DbGuid does not parse, TryParse
							// leaves camUUID as Guid.Empty.
							ObjectList fromXml = XMLSerializeManager.DeserializeObject<ObjectList>(mediaServerConfig.m_strXmlData);
							if (fromXml != null && fromXml.MsCamera != null && fromXml.MsCamera.Length > 0)
							{
								Guid camUUID = Guid.Empty;
								Guid.TryParse(fromXml.MsCamera[0].DbGuid, out camUUID);
								BaseUnit channel = this.m_DataCenter.GetChannel(camUUID);
								// Only plain camera channels are updated; sensor or relay channels
								// found under the same id are skipped.
								if (channel != null && channel.ChannelType == CHANNEL_TYPE.CHANNEL)
								{
									Camera camera = (Camera)channel;
									bool needUpdateCh = false;

									// Each profile is overwritten only when it differs from its
									// XML source. For example, if HIGH is 3 and LiveVideoSource1
									// is 5, HIGH becomes 5 and needUpdateCh turns true. The
									// mapping is HIGH from LiveVideoSource1, RECORD_1 from
									// RecordVideoSource, MEDIUM from LiveVideoSource2, LOW from
									// MobileVideoSource and RECORD_2 from RecordVideoSource2, each
									// narrowed to ushort.
									if (camera.GetVideoProfile(PROFILE_TYPE.PROFILE_HIGH) != fromXml.MsCamera[0].LiveVideoSource1)
									{
										camera.SetVideoProfile(PROFILE_TYPE.PROFILE_HIGH, (ushort)fromXml.MsCamera[0].LiveVideoSource1);
										needUpdateCh = true;
									}
									if (camera.GetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_1) != fromXml.MsCamera[0].RecordVideoSource)
									{
										camera.SetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_1, (ushort)fromXml.MsCamera[0].RecordVideoSource);
										needUpdateCh = true;
									}
									if (camera.GetVideoProfile(PROFILE_TYPE.PROFILE_MEDIUM) != fromXml.MsCamera[0].LiveVideoSource2)
									{
										camera.SetVideoProfile(PROFILE_TYPE.PROFILE_MEDIUM, (ushort)fromXml.MsCamera[0].LiveVideoSource2);
										needUpdateCh = true;
									}
									if (camera.GetVideoProfile(PROFILE_TYPE.PROFILE_LOW) != fromXml.MsCamera[0].MobileVideoSource)
									{
										camera.SetVideoProfile(PROFILE_TYPE.PROFILE_LOW, (ushort)fromXml.MsCamera[0].MobileVideoSource);
										needUpdateCh = true;
									}
									if (camera.GetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_2) != fromXml.MsCamera[0].RecordVideoSource2)
									{
										camera.SetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_2, (ushort)fromXml.MsCamera[0].RecordVideoSource2);
										needUpdateCh = true;
									}

									// CAP_STATUS is cleared on every status message, even when no
									// profile changed, so the Activation value in the log below is
									// always true. Clearing it does not by itself raise the update
									// event.
									channel.Capability = channel.Capability & ~ENTITY_CAPABILITY.CAP_STATUS;
									LogManager.OutputDebugString(1, this, string.Format("Before VideoUID update - CameraUID({0}) Activation({1}) HIGH({2}) MEDIUM({3}) LOW({4}), RECORD({5}) RECORD_EVENT({6})", new object[]
									{
										channel.Uuid,
										(channel.Capability & ENTITY_CAPABILITY.CAP_STATUS) != ENTITY_CAPABILITY.CAP_STATUS,
										camera.GetVideoProfile(PROFILE_TYPE.PROFILE_HIGH),
										camera.GetVideoProfile(PROFILE_TYPE.PROFILE_MEDIUM),
										camera.GetVideoProfile(PROFILE_TYPE.PROFILE_LOW),
										camera.GetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_1),
										camera.GetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_2)
									}));

									// An EVT_UPDATE carrying the channel goes to the request side
									// only when some profile changed. The original event is still
									// forwarded afterwards.
									if (needUpdateCh)
									{
										EventObj updateEvt = new EventObj(EVENT_TYPE.EVT_UPDATE);
										updateEvt.m_lstData.Add(channel);
										this.OnEventEx(updateEvt, new List<MAN_TYPE>
										{
											MAN_TYPE.MAN_EX_REQ_SIDE
										});
									}
								}
							}
						}
						return this.OnEventEx(EvtObj, new List<MAN_TYPE>
					{
						MAN_TYPE.MAN_EX_EVT_SIDE
					});
					}

					// This lookup uses the config's own Uuid rather than a camera id, and the cast
					// assumes that channel is a BaseComponent.
					BaseComponent component = (BaseComponent)m_DataCenter.GetChannel(mediaServerConfig.Uuid);

					if (component == null)
					{
						LogManager.OutputDebugString(1, this, "[INFO] Evt_MediaServerConfig() device = m_DataCenter.GetChannel(mediaServerConfig.Uuid) - null");
						return -1;
					}
					// Status is a flag set, so the connected bit is tested with a mask. When the
					// bit is clear, the request is dropped with -1.
					if ((component.Status & CONNECTION_STATUS.STATUS_CONNECTED) != CONNECTION_STATUS.STATUS_CONNECTED)
					{
						return -1;  // Recorder is Disconnected
					}

					// For this sub-command the event must also carry a VideoProfileInfo at index
					// 1.
					VideoProfileInfo videoProfileInfo = (VideoProfileInfo)EvtObj.m_lstData[1];

					RequestVideoInfo(videoProfileInfo.m_nCamUuid, videoProfileInfo);
				}
				else
				{
					return this.OnEventEx(EvtObj, new List<MAN_TYPE>
					{
						MAN_TYPE.MAN_EX_EVT_SIDE
					});
				}
			}
			return 0;
		}


		/// <summary>
		/// 라이선스 관리자에서 라이선스 정보 변경 이벤트를 받아 처리하는 함수
		/// </summary>
		private int Evt_UpdateLicense(EventObj EvtObj)
		{
			// The as cast yields null for non-License data. license.Uuid names the media gateway
			// channel to update.
			License license = EvtObj.m_lstData[0] as License;

			MediaGateway mg = (MediaGateway)m_DataCenter.GetChannel(license.Uuid);
			if (mg != null)
			{
				// 라이선스 정보 변경으로 인한 Transcoding Mgmt에서 사용여부 설정
				foreach (License.KeyInfo FeatureKeyInfo in license.lstKeyInfo)
				{
					LogManager.OutputDebugString(3, this, string.Format("[INFO] Req_UpdateLicense() : Feature ID[{0}] License ID[{1} Activation[{2}]]", FeatureKeyInfo.strProductName, FeatureKeyInfo.strLicenseID, FeatureKeyInfo.bActivation));

					// Only keys whose product name equals the transcoder enum's ToString text are
					// acted on; other keys are only logged. If several keys match, each repeats
					// the full update, and the last one's activation is what remains.
					if (FeatureKeyInfo.strProductName == LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER.ToString())
					{
						if (FeatureKeyInfo.bActivation)
						{
							mg.m_bTranscoderLicense = true;
							LicenseHandler.SetLicense(LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER, LICENSE_CAP.CAP_TRANSCODE);
						}
						else
						{
							mg.m_bTranscoderLicense = false;
							LicenseHandler.ClearLicense(LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER, LICENSE_CAP.CAP_TRANSCODE);
						}
						// Once the flag and the global LicenseHandler capability are set, the
						// gateway is saved and its transcoder setting reapplied. Two requests then
						// go to the request side: REQ_LICENSE carrying the license, and
						// REQ_STATUS/GET_LICENSE carrying the gateway.
						m_DataCenter.UpdateChannel(mg);
						m_MedProvider.UpdateTranscoderSetting(mg);
						RequestObj license_reqObj = new RequestObj(REQ_TYPE.REQ_LICENSE);
						license_reqObj.m_lstData.Add(license);
						RequestEx(ref license_reqObj, MAN_TYPE.MAN_EX_REQ_SIDE);

						RequestObj mg_reqObj = new RequestObj(REQ_TYPE.REQ_STATUS, SUB_REQ_TYPE.REQ_SUB_GET_LICENSE);
						mg_reqObj.m_lstData.Add(mg);
						RequestEx(ref mg_reqObj, MAN_TYPE.MAN_EX_REQ_SIDE);
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// 라이선스 관리자에서 라이선스 체크를 체크해주는 함수
		/// </summary>
		private int Req_UpdateLicense(ref RequestObj ReqObj)
		{
			// The request must carry the MediaGateway at index 0.
			MediaGateway mg = (MediaGateway)ReqObj.m_lstData[0];

			// The LicenseManager is created on first use and afterwards re-pointed at the current
			// gateway's name and id. A single instance therefore serves whichever gateway was
			// requested last.
			if (m_LicenseManager == null)
			{
				m_LicenseManager = new LicenseManager(this, LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER, mg.Name, mg.Uuid);
			}
			else
			{
				m_LicenseManager.ResetServerInfo(LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER, mg.Name, mg.Uuid);
			}

			// The key handling below matches Evt_UpdateLicense, except that here the license comes
			// from the manager rather than from an event.
			License license = m_LicenseManager.GetLicenseInfo();

			// 라이선스 정보 변경으로 인한 Transcoding Mgmt에서 사용여부 설정
			foreach (License.KeyInfo FeatureKeyInfo in license.lstKeyInfo)
			{
				LogManager.OutputDebugString(3, this, string.Format("[INFO] Req_UpdateLicense() : Feature ID[{0}] License ID[{1} Activation[{2}]]", FeatureKeyInfo.strProductName, FeatureKeyInfo.strLicenseID, FeatureKeyInfo.bActivation));

				if (FeatureKeyInfo.strProductName == LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER.ToString())
				{
					if (FeatureKeyInfo.bActivation)
					{
						mg.m_bTranscoderLicense = true;
						LicenseHandler.SetLicense(LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER, LICENSE_CAP.CAP_TRANSCODE);
					}
					else
					{
						mg.m_bTranscoderLicense = false;
						LicenseHandler.ClearLicense(LICENSE_FEATURE_ID.LICENSE_FEATURE_TRANSCODER, LICENSE_CAP.CAP_TRANSCODE);
					}
					m_DataCenter.UpdateChannel(mg);
					m_MedProvider.UpdateTranscoderSetting(mg);
					RequestObj license_reqObj = new RequestObj(REQ_TYPE.REQ_LICENSE);
					license_reqObj.m_lstData.Add(license);
					RequestEx(ref license_reqObj, MAN_TYPE.MAN_EX_REQ_SIDE);

					RequestObj mg_reqObj = new RequestObj(REQ_TYPE.REQ_STATUS, SUB_REQ_TYPE.REQ_SUB_GET_LICENSE);
					mg_reqObj.m_lstData.Add(mg);
					RequestEx(ref mg_reqObj, MAN_TYPE.MAN_EX_REQ_SIDE);
				}
			}
			return 0;
		}

		private int Req_TalkAction(RequestObj ReqObj)
		{
			Camera camUnit = null;
			TalkInfo talkInfo = (TalkInfo)ReqObj.m_lstData[0];
			if (talkInfo != null)
			{
				camUnit = (Camera)this.m_DataCenter.GetChannel(talkInfo.m_CameraUuid);
			}
			if (camUnit != null)
			{
				// Only one AudioCapture exists per camera. If one is already present, the request
				// returns 0 without starting another stream.
				foreach (AudioCapture audioCapture in this.m_lstAudioCapture)
				{
					if (audioCapture.CamChannel.Uuid == camUnit.Uuid)
					{
						LogManager.OutputDebugString(string.Format("[REQ] Req_TalkAction - Already Talking1 Count: {0}", this.m_lstAudioCapture.Count));
						return 0;
					}
				}
				TalkEntity talkEntity = null;
				// The first talk-type entity in the camera's entity list is used, and any later
				// ones are ignored.
				foreach (KeyValuePair<Guid, ENTITY_TYPE> keyValuePair in camUnit.m_lstEntity)
				{
					if (keyValuePair.Value == ENTITY_TYPE.ENTITY_TYPE_TALK)
					{
						talkEntity = (TalkEntity)m_DataCenter.GetEntity(keyValuePair.Key);
						break;
					}
				}

				if (talkEntity != null)
				{
					// This sends a START_STREAM request with no frame data. The AudioCapture is
					// created only later, when the control response reaches Res_MediaTalkControl.
					OnTalkMediaData(talkInfo.m_CameraUuid, camUnit.ParentUuid, talkEntity.m_nCodec,
						null, REQ_TYPE.REQ_START_STREAM, MEDIA_CONTROL.MEDIA_CONTROL_START, talkInfo);
				}
				else
				{
					LogManager.OutputDebugString("[ERROR] Req_TalkAction - talkEntity is null");
				}
			}
			else
			{
				LogManager.OutputDebugString("[ERROR] Req_TalkAction - camUnit is null");
			}


			return 0;
		}

		private int Res_MediaTalkStatus(RequestObj ResObj)
		{
			// Talk status is applied to the media provider only on success, but the response is
			// forwarded in every case.
			if (ResObj.m_nResCode == RES_CODE.RES_SUCESS)
			{
				this.m_MedProvider.ChangeTalkStatus(ResObj);
			}
			return this.OnResponseEx(ResObj);
		}

		private int Res_MediaTalkControl(RequestObj ReqObj)
		{
			Camera camUnit = null;
			// Reads the layout built by OnTalkMediaData: index 0 holds the MediaTalkCtrl and index
			// 1 the TalkInfo.
			TalkInfo talkInfo = (TalkInfo)ReqObj.m_lstData[1];
			if (talkInfo != null)
			{
				camUnit = (Camera)this.m_DataCenter.GetChannel(talkInfo.m_CameraUuid);
			}
			if (camUnit != null)
			{
				AudioCapture audioCapture = null;
				foreach (AudioCapture audioCapture2 in this.m_lstAudioCapture)
				{
					if (audioCapture2.CamChannel.Uuid == camUnit.Uuid)
					{
						audioCapture = audioCapture2;
						break;
					}
				}
				MediaTalkCtrl mediaTalkCtrl = (MediaTalkCtrl)ReqObj.m_lstData[0];
				MEDIA_CONTROL nControl = mediaTalkCtrl.m_nControl;
				// Only START and STOP are acted on; any other control value passes through with no
				// change.
				if (nControl != MEDIA_CONTROL.MEDIA_CONTROL_START)
				{
					if (nControl == MEDIA_CONTROL.MEDIA_CONTROL_STOP)
					{
						// On STOP, bCapturing is cleared before the capture leaves the list. If no
						// capture exists for the camera, that is only logged.
						if (audioCapture != null)
						{
							audioCapture.bCapturing = false;
							this.m_lstAudioCapture.Remove(audioCapture);
							LogLib.LogManager.OutputDebugString(string.Format("[REQ] Res_MediaTalkControl - Remove AudioCapture (Count : {0})", this.m_lstAudioCapture.Count));
						}
						else
						{
							LogLib.LogManager.OutputDebugString(string.Format("[REQ] Res_MediaTalkControl - Not Found AudioCapture (Count: {0})", this.m_lstAudioCapture.Count));
						}
					}
				}
				else if (audioCapture == null && ReqObj.m_nResCode == RES_CODE.RES_SUCESS)
				{
					// This branch runs only for START with a success code and no existing capture.
					// Every other START response reaches the failure log below, including a
					// success when a capture already exists.
					TalkEntity talkEntity = null;
					foreach (KeyValuePair<Guid, ENTITY_TYPE> keyValuePair in camUnit.m_lstEntity)
					{
						if (keyValuePair.Value == ENTITY_TYPE.ENTITY_TYPE_TALK)
						{
							talkEntity = (TalkEntity)m_DataCenter.GetEntity(keyValuePair.Key);
							break;
						}
					}
					if (talkEntity != null)
					{
						// The talk entity is appended after the MediaTalkCtrl and TalkInfo, at
						// index 2. The new AudioCapture receives OnTalkMediaData as its callback.
						ReqObj.m_lstData.Add(talkEntity);
						m_lstAudioCapture.Add(new AudioCapture(this.OnTalkMediaData, talkInfo, camUnit, talkEntity));
						LogLib.LogManager.OutputDebugString(string.Format("[REQ] Res_MediaTalkControl - Add AudioCapture (Count : {0})", this.m_lstAudioCapture.Count));
						LogLib.LogManager.OutputDebugString(4, this, string.Format("[INFO] Res_MediaTalkControl : CamUuid({0}) TalkEntityUuid({1})\nTalkInfo => Codec({2}) Channel({3}) BitPerSample({4}) SampleRate({5})", new object[]
						{
							camUnit.Uuid,
							talkEntity.Uuid,
							talkEntity.m_nCodec,
							talkEntity.m_nChannel,
							talkEntity.m_nBitsPerSample,
							talkEntity.m_nSampleRate
						}));
					}
					else
					{
						LogLib.LogManager.OutputDebugString(string.Format("[REQ] Res_MediaTalkControl - Add AudioCapture Failed, CamUuid({0}) talkEntity == null", camUnit.Uuid));
					}
				}
				else
				{
					LogLib.LogManager.OutputDebugString(string.Format("[REQ] Res_MediaTalkControl - Add AudioCapture Failed (ResCode: {0})", ReqObj.m_nResCode));
				}
			}
			else
			{
				LogManager.OutputDebugString("[ERROR] Res_MediaTalkControl - camUnit is null");
			}
			return 0;
		}

		private int Req_UpdateSSLUseChanged(bool bServerSslUse)
		{
			// certSize and certBuffer stay 0 and null when SSL is off or the certificate file is
			// missing.
			uint certSize = 0U;
			byte[] certBuffer = null;

			if (bServerSslUse)
			{
				if (File.Exists(CommonLib.DEF_VALUE.CERTIFICATION_FILENAME))
				{
					FileInfo fileInfo = new FileInfo(CommonLib.DEF_VALUE.CERTIFICATION_FILENAME);
					// The whole certificate file is read into memory, and its length is also sent
					// as CertFileSize.
					certSize = Convert.ToUInt32(fileInfo.Length);
					FileStream fileStream = new FileStream(CommonLib.DEF_VALUE.CERTIFICATION_FILENAME, FileMode.Open, FileAccess.Read);
					BinaryReader binaryReader = new BinaryReader(fileStream);
					certBuffer = binaryReader.ReadBytes((int)fileStream.Length);
				}
				else
				{
					certSize = 0;
				}
			}

			List<BaseUnit> mses = m_DataCenter.GetChannelList(CHANNEL_TYPE.MEDIA_SERVER);
			foreach (var mes in mses)
			{
				// Only media servers that pass IsRecordingServer receive the setting, each through
				// its own REQ_SET_CONFIG sent via Req_MediaServerConfig.
				if (IsRecordingServer(mes))
				{
					// Send SSL Setting To Recording Server
					RequestObj mediaServerConfig = new RequestObj(REQ_TYPE.REQ_SET_CONFIG);
					mediaServerConfig.m_nParam = 1;

					MediaServerConfig req_config = new MediaServerConfig();
					req_config.m_nMsCommand = 8;
					req_config.m_nMsSubCommand = 71;
					req_config.Uuid = mes.Uuid;

					ObjectList mSend = new ObjectList();
					MsSSLCfg sslUse = new MsSSLCfg();

					// The array holds a reference to sslUse, so fields set after this line still
					// appear in the serialized XML.
					mSend.MsSSLCfg = new MsSSLCfg[1] { sslUse };
					// UseSSL is 1 when enabled and 0 otherwise. The certificate bytes travel as
					// binary data beside the XML only when SSL is enabled.
					sslUse.UseSSL = Convert.ToUInt32(bServerSslUse);
					if (bServerSslUse)
					{
						sslUse.CertFileSize = certSize;
						req_config.m_btMsBinaryData = certBuffer;
					}
					else
					{
						sslUse.CertFileSize = 0;
					}
					req_config.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>(mSend);
					mediaServerConfig.m_lstData.Add(req_config);
					Req_MediaServerConfig(mediaServerConfig);
				}
			}

			return 0;
		}

		private int ResetChannel(BaseChannel channel)
		{
			BaseUnit parentUnit = this.m_DataCenter.GetChannel(channel.ParentUuid);
			// Only channels whose parent recorder is of the PIONEER or MFLEX type are reset; all
			// other channels are left unchanged.
			if (parentUnit is Recorder && (((Recorder)parentUnit).RecorderType == RECORDER_TYPE.RECORDER_PIONEER
				|| ((Recorder)parentUnit).RecorderType == RECORDER_TYPE.RECORDER_MFLEX))
			{
				// Without an OID temp parameter the channel is left as it is.
				string OidStr = channel.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) ? channel.m_lstTempParam[TEMP_PARAM_KEY.OID] : null;
				if (OidStr != null)
				{
					// The OID string is converted into a 10-byte buffer whose bytes 8 and 9 supply
					// the numbers in the default names. For example, byte 8 = 3 gives "Camera03",
					// and a sensor with bytes 8 = 2 and 9 = 5 gives "Sensor02-05".
					byte[] oidByte = new byte[6 + 4];
					CommUtil.ConvertstrOIDTbyteOID(ref oidByte, OidStr);

					channel.Extension = false;
					channel.Disable = false;


					if (channel.ChannelType == CHANNEL_TYPE.CHANNEL)
					{
						// Profile values are zeroed only for keys already present, and no missing
						// profile is added. NetInfo is replaced with a fresh NetworkInfo.
						channel.Name = string.Format("Camera{0:d02}", oidByte[8]);
						/// Reset Camera Channel and remain status only
						if (((Camera)channel).m_lstProfile.ContainsKey(PROFILE_TYPE.PROFILE_HIGH) == true)
						{
							((Camera)channel).m_lstProfile[PROFILE_TYPE.PROFILE_HIGH] = 0;
						}
						if (((Camera)channel).m_lstProfile.ContainsKey(PROFILE_TYPE.PROFILE_MEDIUM) == true)
						{
							((Camera)channel).m_lstProfile[PROFILE_TYPE.PROFILE_MEDIUM] = 0;
						}
						if (((Camera)channel).m_lstProfile.ContainsKey(PROFILE_TYPE.PROFILE_LOW) == true)
						{
							((Camera)channel).m_lstProfile[PROFILE_TYPE.PROFILE_LOW] = 0;
						}
						if (((Camera)channel).m_lstProfile.ContainsKey(PROFILE_TYPE.PROFILE_RECORD_1) == true)
						{
							((Camera)channel).m_lstProfile[PROFILE_TYPE.PROFILE_RECORD_1] = 0;
						}
						if (((Camera)channel).m_lstProfile.ContainsKey(PROFILE_TYPE.PROFILE_RECORD_2) == true)
						{
							((Camera)channel).m_lstProfile[PROFILE_TYPE.PROFILE_RECORD_2] = 0;
						}

						((Camera)channel).NetInfo = new NetworkInfo();
					}
					else if (channel.ChannelType == CHANNEL_TYPE.SENSOR_INPUT)
					{
						channel.Name = string.Format("Sensor{0:d02}-{1:d02}", oidByte[8], oidByte[9]);
					}
					else if (channel.ChannelType == CHANNEL_TYPE.RELAY_OUTPUT)
					{
						channel.Name = string.Format("AlarmOut{0:d02}-{1:d02}", oidByte[8], oidByte[9]);
					}
					// These defaults apply to all three channel types. Capability is set to
					// CAP_STATUS alone, which drops any other flags.
					channel.Description = "";
					channel.Order = 0;
					channel.Capability = ENTITY_CAPABILITY.CAP_STATUS;
					channel.Name2 = "";
					channel.ChannelSubType = CommonLib.Channels.CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_NONE;
				}
			}
			return 0;
		}

		private void OnTalkMediaData(Guid camChannelUuid, Guid componentUuid, CODEC_TYPE nCodec,
			byte[] btFrameData, REQ_TYPE reqType, MEDIA_CONTROL mediaControl, TalkInfo talkInfo)
		{
			RequestObj talkData = null;
			MediaTalkCtrl mediaTalkCtrl = new MediaTalkCtrl();
			// The control always carries a single entry for the camera, with the component id as
			// its parent.
			mediaTalkCtrl.m_lstEntry.Add(new MediaTalkCtrl.TalkEntry(camChannelUuid, 0, 0, componentUuid));
			mediaTalkCtrl.ParentUuid = componentUuid;
			mediaTalkCtrl.m_nControl = mediaControl;
			switch (reqType)
			{
				// START_STREAM sets m_nParam to 1 and carries no frame, while SEND_DATA carries
				// the codec and the frame bytes.
				case REQ_TYPE.REQ_START_STREAM:
					talkData = new RequestObj(REQ_TYPE.REQ_START_STREAM);
					talkData.m_nParam = 1;
					break;

				case REQ_TYPE.REQ_SEND_DATA:
					talkData = new RequestObj(REQ_TYPE.REQ_SEND_DATA);
					mediaTalkCtrl.m_nCodec = nCodec;
					mediaTalkCtrl.m_btFrameData = btFrameData;
					break;
			}
			if (talkData != null)
			{
				// Res_MediaTalkControl depends on this order, reading index 0 as the MediaTalkCtrl
				// and index 1 as the TalkInfo.
				talkData.m_lstData.Add(mediaTalkCtrl);
				talkData.m_lstData.Add(talkInfo);
			}
			// Talk requests go to the response side, unlike the license and update requests, which
			// go to the request side.
			RequestEx(ref talkData, MAN_TYPE.MAN_EX_RES_SIDE);
		}


		private void ThreadWork()
		{
			LogLib.LogManager.OutputDebugString("[INFO] ThreadWork START ");

			while (this.m_bWorkThread)
			{
				try
				{
					Queue<SystemMan.RecvData> queueData = null;
					// The queue is copied and cleared under the lock, and the items are processed
					// outside it. Producers adding to m_qRecvData are therefore not blocked while
					// Event and Response run.
					lock (this.m_qRecvData)
					{
						if (this.m_qRecvData != null && this.m_qRecvData.Count > 0)
						{
							queueData = new Queue<SystemMan.RecvData>(this.m_qRecvData);
							this.m_qRecvData.Clear();
						}
					}
					if (queueData != null)
					{
						// Items are handled in arrival order, and null entries and unknown types
						// are skipped.
						while (queueData.Count > 0)
						{
							SystemMan.RecvData recvData = queueData.Dequeue();
							if (recvData != null)
							{
								switch (recvData.m_nType)
								{
									case SystemMan.RECV_DATA_TYPE.EVENT:
										this.Event((EventObj)recvData.m_Data);
										break;
									case SystemMan.RECV_DATA_TYPE.RESPONSE:
										this.Response((RequestObj)recvData.m_Data);
										break;
								}
							}
						}
					}
					else
					{
						// When the queue is empty, the loop sleeps 10 ms rather than spinning.
						Thread.Sleep(10);
					}
				}
				catch (Exception ex)
				{
					// The exception is logged and the loop continues. Items left in the local
					// snapshot are not put back.
					LogLib.LogManager.OutputDebugString(string.Format("[EXCEPTION] ThreadWork Exception : {0}", ex.Message));
				}
			}
			LogLib.LogManager.OutputDebugString("[INFO] ThreadWork END ");
		}

		private void ThreadGetAutoAbsPtz()
		{
			DataCenterLib.UnitStatus[] array = null;
			try
			{
				while (this.m_bAutoAbsPtzThread)
				{
					// Each pass waits 2500 ms first, so the first commands go out 2.5 seconds
					// after the thread starts.
					Thread.Sleep(2500);
					lock (this.m_DataCenter.lstStatus)
					{
						// The array is reused across passes and resized only when the status count
						// changes. Copying under the lock gives a consistent snapshot that is then
						// walked without holding the lock.
						if (array == null)
						{
							array = new DataCenterLib.UnitStatus[this.m_DataCenter.lstStatus.Count];
						}
						else if (array.Length != this.m_DataCenter.lstStatus.Count)
						{
							Array.Resize<DataCenterLib.UnitStatus>(ref array, this.m_DataCenter.lstStatus.Count);
						}
						this.m_DataCenter.lstStatus.CopyTo(array);
					}
					foreach (DataCenterLib.UnitStatus status in array)
					{
						// Only units with at least one auto session id get a command. All of that
						// unit's session ids go into one PtzCtrl.
						if (status.m_lstAutoAbsPtzSessID.Count != 0)
						{
							RequestObj requestObj = new RequestObj(REQ_TYPE.REQ_PTZ);
							requestObj.m_nSeqID = base.GetNextSeqID();
							requestObj.m_nParam = 33;
							PtzCtrl ctrl = new PtzCtrl();
							ctrl.m_nCommand = PTZ_COMMAND.PTZ_CMD_AUTO;
							ctrl.m_nAction = PTZ_ACTION.PTZ_AUTOPAN_RUN;
							ctrl.Uuid = status.m_Uuid;
							foreach (uint num in status.m_lstAutoAbsPtzSessID)
							{
								ctrl.m_lstSessID.Add(num);
							}
							requestObj.m_lstData.Add(ctrl);
							this.RequestEx(ref requestObj, MAN_TYPE.MAN_EX_RES_SIDE);
						}
					}
				}
			}
			catch (ThreadAbortException ex)
			{
				// The try wraps the whole loop, so any exception ends the thread once it has been
				// logged.
				LogManager.OutputDebugString("[EXCEPTION] UnitStatusCenter.ThreadGetAutoAbsPtz : " + ex.Message, SUB_LOG_TYPE.SUB_LOG_EXCEPTION_1);
			}
			catch (Exception ex2)
			{
				LogManager.OutputDebugString("[EXCEPTION] UnitStatusCenter.ThreadGetAutoAbsPtz : " + ex2.Message, SUB_LOG_TYPE.SUB_LOG_EXCEPTION_1);
			}
		}

		private void TimerWebServerMgmt(object obj)
		{
			try
			{
				CheckWebServerHTTPPort(true);
			}
			catch (Exception ex)
			{
				LogManager.OutputDebugString(1, this, string.Format("[EXCEPTION] TimerWebServerMgmt : {0}\n{1}", ex.Message, ex.StackTrace));
			}
			finally
			{
				// Calling Change with period 0 schedules exactly one more run after
				// m_nWebServerRestartPeriod. Re-arming in finally keeps the checks going even
				// after an exception. Runs never overlap, because the next one is scheduled only
				// after this one ends.
				if (m_WebServerMgmtTimer != null)
				{
					m_WebServerMgmtTimer.Change(m_nWebServerRestartPeriod, 0);
				}
			}
		}
	}
}
