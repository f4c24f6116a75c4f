/*
 * Handles device and channel events for the system manager. Received video info refreshes camera
 * profiles. Changed channels, devices and entities are merged into the data center, and filtered
 * copies go to the SM and CON managers. Detection events (audio, defocus, audio analytics, fog,
 * motion, IV, alarm in) are rate-limited with per-unit tick stamps kept in the data center's
 * UnitStatus, using the management server's discard duration as the window. Video loss, alarm
 * output and recording events set or clear status bits on the cached unit before being dispatched
 * through OnEventEx.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.ServiceProcess;
using System.Xml.XPath;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using ConvertLib;
using DataCenterLib;
using LogLib;
using XmlLib;
using Capability = CommonLib.ENTITY_CAPABILITY;

namespace DllSystemMan
{
	public partial class SystemMan : BaseMan
	{
		#region 이벤트 정보 갱신 처리

		// 수신된 비디오 정보로 카메라의 비디오 프로파일 정보를 갱신하고 변경된 프로파일 목록을 전달한다.
		private int Evt_UpdateVideoInfo(EventObj EvtObj)
		{
			// Only items whose runtime type is exactly VideoInfo are used, because GetType is
			// compared rather than using "is". Each matching item produces its own
			// UPDATE_VIDEO_PROFILE event.
			foreach (BaseObj obj in EvtObj.m_lstData)
			{
				if (obj.GetType() != typeof(VideoInfo))
				{
					continue;
				}

				VideoInfo videoInfo = (VideoInfo) obj;
				// The channel found by the VideoInfo's Uuid is treated as a CameraEx below. A Uuid
				// that is not in the data center skips the item without any event.
				BaseUnit unitVideo = m_DataCenter.GetChannel(videoInfo.Uuid);
				if (unitVideo == null)
				{
					continue;
				}

				CameraEx cameraVideo = (CameraEx) unitVideo;
				// The profile is chosen by the profile number carried in the VideoInfo. A number
				// the camera does not know skips the item.
				VideoProfileInfo spVideoProfile = cameraVideo.GetVideoProfileInfo(videoInfo.m_nProfile);
				if (spVideoProfile == null)
				{
					continue;
				}

				spVideoProfile.m_VideoGetInfo = videoInfo;
				// The codec is refreshed only for the camera's RECORD profile: the codec entry
				// whose ID equals m_nCurrentCodecID supplies the codec type. For example, entries
				// with IDs 1 and 2 and a current ID of 2 copy entry 2's type. With no match, the
				// codec is left unchanged.
				if (spVideoProfile.m_nProfile == cameraVideo.GetVideoProfile(PROFILE_TYPE.RECORD))
				{
					foreach (CodecInfo codecInfo in videoInfo.m_lstCodecInfo)
					{
						if (codecInfo.m_nCodecID == videoInfo.m_nCurrentCodecID)
						{
							spVideoProfile.m_nVideoCodec = codecInfo.m_CodecType;
							m_DataCenter.UpdateChannel(unitVideo);
							break;
						}
					}
				}

				// The outgoing event is addressed to the camera's parent, and the profile list is
				// filled from that parent's scope.
				EventObj evtVideoProfile = new EventObj(EVENT_TYPE.UPDATE_VIDEO_PROFILE);
				evtVideoProfile.m_Uuid = unitVideo.ParentUuid;
				VideoProfile videoProfile = new VideoProfile();
				// The list holds only the parent uuid, so the loop below runs once and picks one
				// of three cases for it.
				videoProfile.m_lstUuid.Add(unitVideo.ParentUuid);
				foreach (Guid uuid in videoProfile.m_lstUuid)
				{
					// An empty uuid or the media gateway uuid collects the profiles of every
					// camera under the gateway. The break ends the loop.
					if (uuid == Guid.Empty || uuid == GlobalValue.MediaGatewayUuid)
					{
						List<BaseUnit> lstCamera = m_DataCenter.GetChannelWithSubChannels(GlobalValue.MediaGatewayUuid)
							.FindAll(unit => unit.ChannelType == CHANNEL_TYPE.CAMERA);
						foreach (Camera camera in lstCamera)
						{
							videoProfile.m_lstProfile.AddRange(((CameraEx) camera).GetAllVideoProfileInfos());
						}
						break;
					}

					BaseUnit unitTarget = m_DataCenter.GetChannel(uuid);
					if (unitTarget == null)
					{
						continue;
					}

					// When the parent is a device, the profiles of all its camera sub-channels are
					// gathered.
					if (unitTarget.DataType == DATA_TYPE.DEVICE_DATA)
					{
						List<BaseUnit> lstSubChannel = new List<BaseUnit>();
						m_DataCenter.GetSubChannels(uuid, ref lstSubChannel);
						foreach (BaseUnit unitSub in lstSubChannel)
						{
							if (unitSub.ChannelType == CHANNEL_TYPE.CAMERA)
							{
								videoProfile.m_lstProfile.AddRange(((CameraEx) unitSub).GetAllVideoProfileInfos());
							}
						}
						continue;
					}

					// When the parent is itself a camera, only its own profiles are added.
					if (unitTarget.ChannelType == CHANNEL_TYPE.CAMERA)
					{
						videoProfile.m_lstProfile.AddRange(((CameraEx) unitTarget).GetAllVideoProfileInfos());
					}
				}

				evtVideoProfile.m_lstData.Add(videoProfile);
				// The changed profile is written back and the channel is stored again before CON
				// receives the full profile list.
				cameraVideo.SetVideoProfileInfo(spVideoProfile.m_nProfile, spVideoProfile);
				m_DataCenter.UpdateChannel(unitVideo);
				OnEventEx(evtVideoProfile, new List<MAN_TYPE> {MAN_TYPE.CON});
			}

			// Returns no error even when no item matched.
			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 변화된 객체들의 정보를 갱신하고 각 이벤트들이 진행되어 하위에 존재하는 것들
		// (하위 채널 또는 엔티티 또는 디바이스에 대한)의 상태가 변경되었을 경우에 대해서도 정보를 갱신한다.
		private int Evt_UpdateObject(EventObj EvtObj)
		{
			// Video data updates are delegated whole, so none of the routing below applies to
			// them.
			if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.UPDATE_VIDEO_DATA)
			{
				return Evt_UpdateVideoInfo(EvtObj);
			}

			int nRet = (int) ERROR_CODE.ERR_NO_ERROR;

			// Two outgoing events copy the incoming header. EvtMan goes to SM and EvtCon to CON,
			// and each receives only the objects whose flag is set for it.
			EventObj EvtMan = new EventObj();
			EvtMan.m_nCommand = EvtObj.m_nCommand;
			EvtMan.m_nSubCommand = EvtObj.m_nSubCommand;
			EvtMan.m_Uuid = EvtObj.m_Uuid;
			EvtMan.m_ParentUuid = EvtObj.m_ParentUuid;

			EventObj EvtCon = new EventObj();
			EvtCon.m_nCommand = EvtObj.m_nCommand;
			EvtCon.m_nSubCommand = EvtObj.m_nSubCommand;
			EvtCon.m_Uuid = EvtObj.m_Uuid;
			EvtCon.m_ParentUuid = EvtObj.m_ParentUuid;

			bool bUpdateDataCenter = false;
			bool bUpdateConsoleManager = false;

			foreach (BaseObj obj in EvtObj.m_lstData)
			{
				// The flags are reset for every object. With m_nParam2 equal to 1 both are forced
				// on; otherwise both start off and the data center's update decides.
				if (EvtObj.m_nParam2 == 1)
				{
					bUpdateDataCenter = true;
					bUpdateConsoleManager = true;
				}
				else
				{
					bUpdateDataCenter = false;
					bUpdateConsoleManager = false;
				}

				if ((obj.DataType == DATA_TYPE.CHANNEL_DATA) || (obj.DataType == DATA_TYPE.DEVICE_DATA))
				{
					// The object must already exist in the data center. Unknown uuids are skipped
					// and forwarded to neither manager.
					BaseUnit unitEv = m_DataCenter.GetChannel(((BaseUnit) obj).Uuid);
					if (unitEv == null)
					{
						continue;
					}
					// The stored status is taken before the copy so the old connection bit can be
					// compared with the incoming object. The stored CreateTime is carried into the
					// incoming object.
					ENTITY_STATUS nCurStatus = unitEv.Status;
					((BaseUnit) obj).CreateTime = unitEv.CreateTime;
					BaseUnit channelEvt = (BaseUnit) obj;
					m_DataCenter.CopyChannelWithoutClientData(unitEv, channelEvt);
					if (unitEv.ChannelType == CHANNEL_TYPE.CAMERA)
					{
						// Connection changes are reported only for cameras whose parent is a
						// recording server. A stored CONNECTED bit that is missing in the incoming
						// status sends DEVICE_DISCONNECTED to SM; the reverse sends
						// DEVICE_CONNECTED. Both are stamped with the current UTC time as time_t.
						if (IsRecordingServer(
							m_DataCenter.GetChannel(unitEv.ParentUuid)))
						{
							if ((nCurStatus & ENTITY_STATUS.ENTITY_STATUS_CONNECTED) == ENTITY_STATUS.ENTITY_STATUS_CONNECTED
							    && (channelEvt.Status & ENTITY_STATUS.ENTITY_STATUS_CONNECTED) !=
							    ENTITY_STATUS.ENTITY_STATUS_CONNECTED)
							{
								EventObj eventRec = new EventObj(EVENT_TYPE.DEVICE_DISCONNECTED);
								eventRec.m_Uuid = unitEv.Uuid;
								eventRec.m_ParentUuid = unitEv.ParentUuid;
								eventRec.m_tDeviceEvent = CommUtil.ConvertDateTimeToTimeT(DateTime.Now.ToUniversalTime());
								OnEventEx(eventRec, new List<MAN_TYPE> {MAN_TYPE.SM});
							}
							else if ((nCurStatus & ENTITY_STATUS.ENTITY_STATUS_CONNECTED) !=
							         ENTITY_STATUS.ENTITY_STATUS_CONNECTED
							         && (channelEvt.Status & ENTITY_STATUS.ENTITY_STATUS_CONNECTED) ==
							         ENTITY_STATUS.ENTITY_STATUS_CONNECTED)
							{
								EventObj eventRec = new EventObj(EVENT_TYPE.DEVICE_CONNECTED);
								eventRec.m_Uuid = unitEv.Uuid;
								eventRec.m_ParentUuid = unitEv.ParentUuid;
								eventRec.m_tDeviceEvent = CommUtil.ConvertDateTimeToTimeT(DateTime.Now.ToUniversalTime());
								OnEventEx(eventRec, new List<MAN_TYPE> {MAN_TYPE.SM});
							}
						}

						// When VIDEO_ON goes from set in the stored camera to cleared in the
						// incoming one, the media provider is told that activation changed.
						if ((unitEv.Capability & Capability.VIDEO_ON) ==
						    Capability.VIDEO_ON
						    &&
						    (channelEvt.Capability & Capability.VIDEO_ON) !=
						    Capability.VIDEO_ON)
						{
							m_MedProvider.Evt_ChangedActivate(channelEvt.Uuid);
						}

						// Each profile's received video info is copied from the stored camera onto
						// the matching profile of the incoming object, so it is kept when the
						// incoming object is stored. A null info stays null.
						CameraEx channelDC = (CameraEx) channelEvt;
						List<VideoProfileInfo> lstVideoProfileEv = ((CameraEx) unitEv).GetAllVideoProfileInfos();
						if (lstVideoProfileEv != null)
						{
							foreach (VideoProfileInfo spVideoProfileEv in lstVideoProfileEv)
							{
								VideoProfileInfo spVideoProfileDC = channelDC.GetVideoProfileInfo(spVideoProfileEv.m_nProfile);
								if (spVideoProfileDC != null)
								{
									spVideoProfileDC.m_VideoGetInfo = spVideoProfileEv.m_VideoGetInfo!=null ? spVideoProfileEv.m_VideoGetInfo.Copy():null;
									channelDC.SetVideoProfileInfo(spVideoProfileDC.m_nProfile, spVideoProfileDC);
								}
							}
						}

						// With video off, SetDefaultVideoProfile may report that the data center
						// must be updated. That only raises the SM flag, so without a forced
						// console flag the else branch below still runs.
						if((channelEvt.Capability&Capability.VIDEO_ON)!=Capability.VIDEO_ON)
						{
							bool bShouldUpdateDataCenter=false;
							SetDefaultVideoProfile(ref channelDC, out bShouldUpdateDataCenter);
							if(bShouldUpdateDataCenter)
							{
								bUpdateDataCenter=true;
							}
						}
					}

					// The plain update is used only when both flags are set. Otherwise the out
					// overload reports what changed. Its results can only raise the flags, never
					// lower them.
					if (bUpdateDataCenter && bUpdateConsoleManager != false)
					{
						m_DataCenter.UpdateChannel(channelEvt);
					}
					else
					{
						bool bShouldUpdateDataCenter = false;
						bool bShouldUpdateConsoleManager = false;

						m_DataCenter.UpdateChannel(channelEvt, out bShouldUpdateDataCenter, out bShouldUpdateConsoleManager);

						if (bShouldUpdateDataCenter)
						{
							bUpdateDataCenter = true;
						}
						if (bShouldUpdateConsoleManager)
						{
							bUpdateConsoleManager = true;
						}
					}
				}
				else if (obj.DataType == DATA_TYPE.ENTITY_DATA)
				{
					// Entities follow the same pattern as channels, without the camera handling.
					// Unknown entity uuids are skipped.
					BaseEntity entityEv = m_DataCenter.GetEntity(((BaseEntity) obj).Uuid);
					if (entityEv == null)
					{
						continue;
					}
					BaseEntity entityEvt = (BaseEntity) obj;

					if (bUpdateDataCenter && bUpdateConsoleManager != false)
					{
						m_DataCenter.UpdateEntity(entityEvt);
					}
					else
					{
						bool bShouldUpdateDataCenter = false;
						bool bShouldUpdateConsoleManager = false;

						m_DataCenter.UpdateEntity(entityEvt, out bShouldUpdateDataCenter, out bShouldUpdateConsoleManager);

						if (bShouldUpdateDataCenter)
						{
							bUpdateDataCenter = true;
						}
						if (bShouldUpdateConsoleManager)
						{
							bUpdateConsoleManager = true;
						}
					}
				}

				// The same object reference is added to whichever events its flags select. Objects
				// of other data types go only where a forced m_nParam2 of 1 sends them.
				if (bUpdateDataCenter)
				{
					EvtMan.m_lstData.Add(obj);
				}
				if (bUpdateConsoleManager)
				{
					EvtCon.m_lstData.Add(obj);
				}
			}

			// Empty events are not sent. The log records each event's command pair and the data
			// count.
			if (EvtMan.m_lstData.Count > 0)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.PERSONAL, this,
					String.Format("[SEND EVENT] [CMD({0}/{1}), P_UUID({2})] : DATA COUNT({3})) => SM_MAN",
						EvtMan.m_nCommand, EvtMan.m_nSubCommand, EvtObj.m_Uuid, EvtMan.m_lstData.Count));
				OnEventEx(EvtMan, new List<MAN_TYPE> {MAN_TYPE.SM});
			}
			if (EvtCon.m_lstData.Count > 0)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.PERSONAL, this,
					String.Format("[SEND EVENT] [CMD({0}/{1}), P_UUID({2})] : DATA COUNT({3})) => CONSOLE_MAN",
						EvtCon.m_nCommand, EvtCon.m_nSubCommand, EvtObj.m_Uuid, EvtCon.m_lstData.Count));
				OnEventEx(EvtCon, new List<MAN_TYPE> {MAN_TYPE.CON});
			}

			// nRet is never changed, so the result is always no error.
			return nRet;
		}

		#endregion

		#region 처리 이벤트

		// 오디오 발생 이벤트를 처리한다.
		private int Evt_AudioDetect(EventObj EvtObj)
		{
			// Without a management server there is no discard duration, so the event is rejected
			// as not connected.
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			// Only a known camera with audio off is skipped. An unknown uuid or a non-camera
			// channel continues to throttling.
			if ((bu != null) && (bu.ChannelType == CHANNEL_TYPE.CAMERA) &&
				((Camera) (bu)).m_bAudioOn == false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP AudioOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			// Throttling: the event goes to SM only if the time since the unit's last audio event,
			// as computed by GetTickDiff, is at least the discard duration in ms minus 500. With a
			// duration of 5 the limit is 4500 ms, so an event after 3000 ms is dropped and one
			// after 4600 ms is sent. With no status record nothing is sent and no error is
			// returned.
			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();

				if ((long) Win32API.GetTickDiff(unitStatus.m_nAudioDetect, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					// The stamp moves only when an event is forwarded, so dropped events do not
					// lengthen the quiet window.
					unitStatus.m_nAudioDetect = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 포커스 이탈 이벤트를 처리한다.
		private int Evt_Defocused(EventObj EvtObj)
		{
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			// While IsPtzControl reports true for the unit, defocus events are logged and dropped
			// with no error.
			if(IsPtzControl(EvtObj.m_Uuid))
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.LOW, this,
					String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4}) Skip Event",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_NO_ERROR;
			}

			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			// A camera with video off rejects the event as powered off. Other cases go on to
			// throttling.
			if ((bu != null) && (bu.ChannelType == CHANNEL_TYPE.CAMERA) && ((Camera) (bu)).m_bVideoOn==false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP VideoOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();

				// Uses its own m_nDefocusTick, so defocus throttling does not depend on the other
				// detection events for the same unit.
				if ((long) Win32API.GetTickDiff(unitStatus.m_nDefocusTick, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					unitStatus.m_nDefocusTick = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 오디오 이상징후 이벤트를 처리한다.
		private int Evt_AudioAnalyticsOccur(EventObj EvtObj)
		{
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			// Dropped without error while IsPtzControl reports true for the unit.
			if(IsPtzControl(EvtObj.m_Uuid))
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.LOW, this,
					String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4}) Skip Event",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_NO_ERROR;
			}

			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			// This audio event is gated on the camera's video flag, not on m_bAudioOn.
			if ((bu != null) && (bu.ChannelType == CHANNEL_TYPE.CAMERA) && ((Camera) (bu)).m_bVideoOn==false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP VideoOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();

				// Throttled on m_nAudioAnalyticsTick with the same limit of discard duration ×
				// 1000 − 500 ms.
				if ((long) Win32API.GetTickDiff(unitStatus.m_nAudioAnalyticsTick, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					unitStatus.m_nAudioAnalyticsTick = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 안개 이벤트를 처리한다.
		private int Evt_FogDetect(EventObj EvtObj)
		{
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			// Dropped without error while IsPtzControl reports true for the unit.
			if(IsPtzControl(EvtObj.m_Uuid))
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.LOW, this,
					String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4}) Skip Event",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_NO_ERROR;
			}

			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			if ((bu != null) && (bu.ChannelType == CHANNEL_TYPE.CAMERA) && ((Camera) (bu)).m_bVideoOn==false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP VideoOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();

				// 대용량으로 동일 이벤트가 들어오므로 제한된 시간동안은 이벤트를 발생시키지 않는다.
				if ((long) Win32API.GetTickDiff(unitStatus.m_nFogDetect, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					// The fog stamp is refreshed only after an accepted event.
					unitStatus.m_nFogDetect = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 화면 움직임 이벤트를 처리한다.
		private int Evt_MotionDetect(EventObj EvtObj)
		{
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			// Dropped without error while IsPtzControl reports true for the unit.
			if(IsPtzControl(EvtObj.m_Uuid))
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.LOW, this,
					String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4}) Skip Event",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_NO_ERROR;
			}

			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			if ((bu != null) && (bu.ChannelType == CHANNEL_TYPE.CAMERA) && ((Camera) (bu)).m_bVideoOn==false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP VideoOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();
				// Motion uses its own m_nMotionTick, so motion bursts are limited separately from
				// other detectors on the same unit.
				if ((long) Win32API.GetTickDiff(unitStatus.m_nMotionTick, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					unitStatus.m_nMotionTick = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 비디오 손실 이벤트를 처리한다.
		private int Evt_VideoLoss(EventObj EvtObj)
		{
			// Unlike the detectors above, an unknown uuid or a non-camera is rejected as an
			// invalid parameter.
			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			if (bu == null || (bu.ChannelType != CHANNEL_TYPE.CAMERA))
			{
				return (int) ERROR_CODE.ERR_INVALID_PARAMETER;
			}
			else if (EvtObj.m_nCommand == EVENT_TYPE.VIDEO_LOSS_ON)
			{
				// The VIDEOLOSS bit is changed on the cached unit before the video-off check, so
				// the status follows the event even when the event is dropped. Other commands
				// leave the bit alone.
				bu.Status |= ENTITY_STATUS.ENTITY_STATUS_VIDEOLOSS;
			}
			else if (EvtObj.m_nCommand == EVENT_TYPE.VIDEO_LOSS_OFF)
			{
				bu.Status &= ~ENTITY_STATUS.ENTITY_STATUS_VIDEOLOSS;
			}

			if (((Camera) (bu)).m_bVideoOn == false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP VideoOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
			 	String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
			  		EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
			   		EvtObj.m_tEvent.ToLocalTime()));

			// There is no throttling. Loss ending goes to CON, and any other command goes to SM.
			if (EvtObj.m_nCommand == EVENT_TYPE.VIDEO_LOSS_OFF)
			{
				return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.CON});
			}
			else
			{
				return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
			}
		}

		// IV 이벤트를 처리한다.
		private int Evt_IVDetect(EventObj EvtObj)
		{
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			// An IV event must name a known camera, otherwise it is rejected as an invalid
			// parameter.
			if (bu == null || (bu.ChannelType != CHANNEL_TYPE.CAMERA))
			{
				return (int) ERROR_CODE.ERR_INVALID_PARAMETER;
			}

			if (((Camera) (bu)).m_bVideoOn == false)
			{
				LogManager.OutputDebugString(DEBUG_LEVEL.ABSOLUTE, this,
					String.Format("[EVT_SKIP VideoOff==true] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
						EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
						EvtObj.m_tEvent.ToLocalTime()));
				return (int) ERROR_CODE.ERR_DEVICE_IS_POWEROFF;
			}

			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();
				// Throttled on m_nIVTick with the same discard-duration limit.
				if ((long) Win32API.GetTickDiff(unitStatus.m_nIVTick, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					unitStatus.m_nIVTick = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 알람 입력 이벤트를 처리한다.
		private int Evt_AlarmIn(EventObj EvtObj)
		{
			ManagementServer msServer = null;
			if ((msServer = m_DataCenter.GetManagementServer()) == null)
			{
				return (int) ERROR_CODE.ERR_MEDIAGW_NOT_CONNECTED;
			}

			// Alarm input does no channel or power check. Only a status record and the throttle on
			// m_nAlarmTick decide forwarding.
			DataCenterLib.UnitStatus unitStatus = m_DataCenter.GetObjectStatus(EvtObj.m_Uuid);
			if (unitStatus != null)
			{
				uint uCurTick = Win32API.GetTickCount();
				if ((long) Win32API.GetTickDiff(unitStatus.m_nAlarmTick, uCurTick) >=
				    msServer.m_nEventDiscardDuration*1000 - 500)
				{
					LogManager.OutputDebugString(DEBUG_LEVEL.HIGH, this,
						String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
							EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam,
							EvtObj.m_tEvent.ToLocalTime()));
					unitStatus.m_nAlarmTick = uCurTick;
					m_DataCenter.UpdateObjectStatus(unitStatus);
					return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});
				}
			}

			return (int) ERROR_CODE.ERR_NO_ERROR;
		}

		// 알람 출력 이벤트를 처리한다.
		private int Evt_AlarmOut(EventObj EvtObj)
		{
			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			if (bu != null)
			{
				// Only relays change state: ALARM_OUT_ALARM sets the ALARM_OUTPUT bit and any
				// other command clears it.
				if (bu.ChannelType == CHANNEL_TYPE.RELAY)
				{
					if (EvtObj.m_nCommand == EVENT_TYPE.ALARM_OUT_ALARM)
					{
						((Relay) (bu)).Status |= ENTITY_STATUS.ENTITY_STATUS_ALARM_OUTPUT;
					}
					else
					{
						((Relay) (bu)).Status &= ~ENTITY_STATUS.ENTITY_STATUS_ALARM_OUTPUT;
					}
				}
			}

			// The event always goes to SM, and that result is ignored. The returned value comes
			// from the CON update that follows.
			OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.SM});

			// The looked-up unit is sent to CON as an object update, whatever its channel type.
			EventObj evtUpdateAlarmOut = new EventObj(EVENT_TYPE.UPDATE_OBJECT);
			evtUpdateAlarmOut.m_lstData.Add(bu);
			return OnEventEx(evtUpdateAlarmOut, new List<MAN_TYPE> {MAN_TYPE.CON});
		}

		// 장치 녹화 이벤트를 처리한다.
		private int Evt_DeviceRecord(EventObj EvtObj)
		{
			BaseUnit bu = m_DataCenter.GetChannel(EvtObj.m_Uuid);
			if (bu == null)
			{
				return (int) ERROR_CODE.ERR_INVALID_PARAMETER;
			}

			// DEVICE_RECORDING sets the RECORDING bit. Any other command clears it.
			if (EvtObj.m_nCommand == EVENT_TYPE.DEVICE_RECORDING)
			{
				bu.Status |= ENTITY_STATUS.ENTITY_STATUS_RECORDING;
			}
			else
			{
				bu.Status &= ~ENTITY_STATUS.ENTITY_STATUS_RECORDING;
			}

			// CON first receives the changed channel as an UPDATE_CHANNEL object update, addressed
			// by the unit's uuid and parent uuid.
			EventObj evtUpdateChannel = new EventObj(EVENT_TYPE.UPDATE_OBJECT, SUB_EVENT_TYPE.UPDATE_CHANNEL);
			evtUpdateChannel.m_lstData.Add(bu);
			evtUpdateChannel.m_Uuid = bu.Uuid;
			evtUpdateChannel.m_ParentUuid = bu.ParentUuid;
			OnEventEx(evtUpdateChannel, new List<MAN_TYPE> {MAN_TYPE.CON});

			// With m_nParam2 equal to 1 the original event goes only to CON. Otherwise OnEventEx
			// is called without a target list.
			if (EvtObj.m_nParam2 == 1)
			{
				return OnEventEx(EvtObj, new List<MAN_TYPE> {MAN_TYPE.CON});
			}
			else
			{
				return OnEventEx(EvtObj);
			}
		}

		#endregion

	}
}
