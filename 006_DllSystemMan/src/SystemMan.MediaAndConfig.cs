/*
 * Routes media, recording, upgrade and configuration requests. It also handles configuration
 * replies and add-object events. Each Req_ handler either answers at once through OnResponseEx or
 * passes the request to another manager through RequestEx, sometimes after editing its payload
 * first. The Res_ handlers post-process a reply before answering it. Import and export unpack and
 * pack an encrypted cab through fixed temporary file names in the database folder. Evt_AddObject
 * registers incoming objects in m_DataCenter by sub-command, then raises the event and issues
 * follow-up requests.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;

using CommonLib;
using CommonLib.Control;
using CommonLib.Channels;
using CommonLib.IManager;
using LogLib;
using CabLib;
using SUB_MAN_TYPE = CommonLib.SUB_REQ_TYPE;

namespace DllSystemMan
{
	public partial class SystemMan : BaseFormMan
	{
		/// <summary>
		/// File playback gets a fresh media ID and is handled here without the provider. A missing
		/// file is reported only through ReqObj.m_nResCode, while the return value is still
		/// SUCCESS. Live opens are logged unless the sub-command is startup. Every other stream
		/// type goes straight to the media provider.
		/// </summary>
		private int Req_MediaOpen(ref RequestObj ReqObj)
		{
			MediaReq reqVideo = (MediaReq)ReqObj.m_lstData[0];

			if (reqVideo.m_nStreamType == STREAM_TYPE.STREAM_PLAY_FILE)
			{
				reqVideo.m_nMediaID = GetNextMediaID();
				if (!File.Exists(reqVideo.m_strFileName))
				{
					ReqObj.m_nResCode = RES_CODE.FILE_FILE_NOT_FOUND;
				}
				return (int)RES_CODE.SUCCESS;
			}
			else if (reqVideo.m_nStreamType == STREAM_TYPE.STREAM_LIVE && ReqObj.m_nSubCommand != SUB_MAN_TYPE.MAN_TYPE_STARTUP)
			{
				InsertLog(ReqObj);
			}
			
			return m_MedProvider.Req_MediaOpen(ref ReqObj);
		}

		/// <summary>
		/// File playback is answered at once without reaching the provider. Live closes are logged
		/// and then forwarded, and other stream types are forwarded without logging.
		/// </summary>
		private int Req_MediaClose(RequestObj ReqObj)
		{
			MediaReq reqVideo = (MediaReq)ReqObj.m_lstData[0];

			//파일 재생
			if (reqVideo.m_nStreamType == STREAM_TYPE.STREAM_PLAY_FILE)
			{
				return OnResponseEx(ReqObj);
			}
			else if (reqVideo.m_nStreamType == STREAM_TYPE.STREAM_LIVE)
			{
				InsertLog(ReqObj);
			}
			
			return m_MedProvider.Req_MediaClose(ref ReqObj);
		}

		/// <summary>
		/// Control and talk requests reach the media provider unchanged, with no checks made here.
		/// </summary>
		private int Req_MediaControl(RequestObj ReqObj)
		{
			return m_MedProvider.Req_MediaControl(ReqObj);
		}

		private int Req_MediaTalk(RequestObj ReqObj)
		{
			return m_MedProvider.Req_MediaTalk(ReqObj);
		}

		/// <summary>
		/// The channel looked up by ctrl.Uuid must exist and be a Camera. Otherwise the request is
		/// answered with RES_INVALID_OBJECT and goes no further.
		/// </summary>
		private int Req_DeviceRecord(RequestObj reqobj)
		{
			MediaCtrl ctrl = (MediaCtrl)(reqobj.m_lstData[0]);
			
			BaseUnit bu = m_DataCenter.GetChannel(ctrl.Uuid);
			if ( bu == null || !(bu is Camera))
			{
				reqobj.m_nResCode = RES_CODE.RES_INVALID_OBJECT;
				return OnResponseEx(reqobj);
			}
			
			// The profile is written into the same MediaCtrl object held in m_lstData, so the
			// network manager receives it with the request.
			ctrl.m_nProfile = ((Camera)bu).GetVideoProfile(PROFILE_TYPE.SMALL_FIRST_STREAM);
			return RequestEx(ref reqobj, MAN_TYPE.MAN_TYPE_NETWORK);
		}


		/// <summary>
		/// Only NVR and ENCODER channel types are forwarded. Any other type returns
		/// RES_INVALID_CHANNEL as the return value, without an OnResponseEx call.
		/// </summary>
		private int Req_SwUpload(RequestObj ReqObj)
		{
			SwUpgrade upgrade = (SwUpgrade)ReqObj.m_lstData[0];

			if ( upgrade.m_nChannelType != CHANNEL_TYPE.NVR && upgrade.m_nChannelType != CHANNEL_TYPE.ENCODER )
			{
				return (int)RES_CODE.RES_INVALID_CHANNEL;
			}

				return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_NETWORK);
		}
		
		private int Req_ConfigInitialize(RequestObj ReqObj)
		{
			return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_DATABASE);
		}

		/// <summary>
		/// On success, the install path read from the registry is turned into capture, record and
		/// alarm-sound paths. The OS language is added, and the resulting SystemInfo is applied
		/// through Req_UpdateObject. An initialize event is then broadcast.
		/// </summary>
		private void Res_ConfigInitialize(RequestObj ResObj)
		{
			if ( ResObj.m_nResCode == RES_CODE.SUCCESS )
			{
				string strPath = CommUtil.GetInstPathRegValue();
				SystemInfo sys = new SystemInfo();
				// For example, an install path of C:\App gives C:\App\Capture, C:\App\Record and
				// C:\App\Sound\alarm.wav, since the paths are plain string concatenation.
				sys.m_strCapturePath = strPath + "\\Capture";
				sys.m_strRecordPath	= strPath + "\\Record";
				sys.m_strSoundFileName = strPath + "\\Sound\\alarm.wav";
				sys.m_nLanguage = CommUtil.GetOSLanguage();
				LogManager.OutputDebugString(LOG_TYPE.LOG_INFO, this, 
					string.Format("Res_ConfigInitialize() Language : {0}", sys.m_nLanguage.ToString()));
				
				
				RequestObj req = new RequestObj(REQ_TYPE.MOD_REQ, SUB_REQ_TYPE.SUB_OBJECT_UPDATE);
				
				req.m_nSeqID = CommUtil.GetNextSeqID();
				req.m_lstData.Add(sys);
				Req_UpdateObject(req);

				EventObj evtObj = new EventObj(EVENT_TYPE.SYS_EVT_INITIALIZE, SUB_EVENT_TYPE.SUB_ALL_EVENT);
				NotifyEventWithoutOwner(evtObj, MAN_TYPE.MAN_TYPE_DBASE, MAN_TYPE.MAN_TYPE_UNKNOWN);
			}
			// The original response is answered whether or not initialization succeeded.
			OnResponseEx(ResObj);
		}
		
		// ---------------------------------------------------

		private int Req_ConfigImport(RequestObj ReqObj)
		{
			// An MGMT import copies the chosen archive to a temporary cab and removes the old
			// schedule-backup XML files. It then extracts the cab into the database folder and
			// points the request at the extracted zip before forwarding it to the database
			// manager. Other channel types go to the network manager untouched.
			if ( ((CfgImport)ReqObj.m_lstData[0]).m_nChannelType == CHANNEL_TYPE.MGMT ) 
			{
				string szPass = "CAB_ENCRYPTION_KEY_PLACEHOLDER";
				Extract extObj = new Extract();
				extObj.SetDecryptionKey(szPass);
				CfgImport imObj = (CfgImport)ReqObj.m_lstData[0];
				
				try
				{
					string szDBPath = CommUtil.GetDBPath();
					string szTemp = "";

					// File.Copy without overwrite throws when the target exists, so any leftover
					// temporary cab is deleted first.
					if (File.Exists(szDBPath + "\\~temp_import.cab")) 
					{
						File.Delete(szDBPath + "\\~temp_import.cab");
					}
					File.Copy(imObj.m_strFileName, szDBPath + "\\~temp_import.cab");
					
					
					// Both schedule-backup files are deleted before extraction, so a stale copy
					// cannot remain when the archive lacks one.
					szTemp = "ScheduleBackup_BackupList.xml";
					if (File.Exists(szDBPath + "\\" + szTemp)) 
					{
						File.Delete(szDBPath + "\\" + szTemp);
					}
					
					szTemp = "ScheduleBackup_Login.xml";
					if (File.Exists(szDBPath + "\\" + szTemp)) 
					{
						File.Delete(szDBPath + "\\" + szTemp);
					}

					
					extObj.ExtractFile(szDBPath + "\\~temp_import.cab", szDBPath);					
					// From here on, the database manager reads the zip extracted from the archive,
					// not the file the user chose.
					imObj.m_strFileName = szDBPath + "\\dalbeRex_MGMT.zip";
					
				}
				catch (Exception ex)
				{
					// Any failure in copying, deleting or extracting answers with REQ_FAIL through
					// OnResponse, and nothing is forwarded.
					Trace.WriteLine("[EXCEPTION] SystemMan.Req_ConfigImport() : " + ex.Message);
					ReqObj.m_nResCode = RES_CODE.REQ_FAIL;
					return OnResponse(ReqObj);
				}

				return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_DATABASE);
			}
			else
			{
				return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_NETWORK);
			}
		}

		private int Res_ConfigImport(RequestObj ResObj)
		{
			// Only a successful MGMT import reloads state. Other replies are just answered.
			if ( ((CfgImport)ResObj.m_lstData[0]).m_nChannelType == CHANNEL_TYPE.MGMT &&
				ResObj.m_nResCode == RES_CODE.SUCCESS )
			{

				// The data center is cleared before LoadLocalDB, so objects from before the import
				// are not mixed with the reloaded ones.
				m_DataCenter.Clear();
				LoadLocalDB();
							
				SystemInfo sys = m_DataCenter.SysInfo;
				LogManager.OutputDebugString(LOG_TYPE.LOG_INFO, this, 
					string.Format("Res_ConfigImport() Language : {0}", sys.m_nLanguage.ToString()));					
				Language.GetInstance().SetLanguage(sys.m_nLanguage);
				// The language is stored as the enum's integer value, so a language whose value is
				// 2 is written as "2".
				CommUtil.SetRegValueEx("COMMON", "Language", ((int)sys.m_nLanguage).ToString());
			}
			
			return OnResponseEx(ResObj);
		}
		
		// ---------------------------------------------------

		private int Req_ConfigExport(RequestObj ReqObj)
		{
			// MGMT exports go to the database manager, and all others go to the network manager.
			if ( ((CfgExport)ReqObj.m_lstData[0]).m_nChannelType == CHANNEL_TYPE.MGMT ) 
			{
				return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_DATABASE);
			}
			else
			{
				return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_NETWORK);
			}
		}

		/// <summary>
		/// Failed replies are answered unchanged. For non-SITE replies, the exported file is
		/// renamed into the database folder under a fixed zip name. It is bundled with the system
		/// database file and any schedule-backup XML files into an encrypted cab, and that cab
		/// finally takes the exported file's original path.
		/// </summary>
		private void Res_ConfigExport(RequestObj ResObj)
		{
			if (ResObj.m_nResCode != RES_CODE.SUCCESS)
			{
				OnResponseEx(ResObj);
				return;
			}
			
			
			string szPass = "CAB_ENCRYPTION_KEY_PLACEHOLDER";
			ArrayList arrFiles = new ArrayList();
			Compress compObj = new Compress();
			compObj.SetEncryptionKey(szPass);

			try
			{
				CfgExport expObj = (CfgExport)ResObj.m_lstData[0];				
				if (expObj.m_nChannelType != CHANNEL_TYPE.SITE) 
				{
					string szDBPath = CommUtil.GetDBPath();
					string szFile = "";
					szFile = "dalbeRex_MGMT.zip";
					if (File.Exists(szDBPath + "\\" + szFile)) 
					{
						File.Delete(szDBPath + "\\" + szFile);
					}
					
					// After this move the original path stays empty until the finished cab is
					// moved back to it.
					File.Move(expObj.m_strFileName, szDBPath + "\\" + szFile);
					// Each entry pairs the full source path with the name the file gets inside the
					// cab.
					arrFiles.Add(new String[]{szDBPath + "\\" + szFile, szFile});

					// szFile is reused here: the registry read fills it with the system database
					// file name, relative to the database folder.
					CommUtil.GetRegValue(@"ConfigurationManager\SystemDB", ref szFile);

					if (File.Exists(szDBPath + "\\" + szFile)) 
					{
						arrFiles.Add(new String[]{szDBPath + "\\" + szFile, szFile});
					}

					
					szFile = "ScheduleBackup_BackupList.xml";
					if (File.Exists(szDBPath + "\\" + szFile)) 
					{
						arrFiles.Add(new String[]{szDBPath + "\\" + szFile, szFile});
					}
					
					szFile = "ScheduleBackup_Login.xml";
					if (File.Exists(szDBPath + "\\" + szFile)) 
					{
						arrFiles.Add(new String[]{szDBPath + "\\" + szFile, szFile});
					}
		

					if (File.Exists(szDBPath + "\\" + "~temp_export.cab")) 
					{
						File.Delete(szDBPath + "\\" + "~temp_export.cab");
					}
					
					compObj.SetTempDirectory(CommUtil.GetDBPath() + "\\ConfigurationManager\\~Temp");
					// The cab is built under a temporary name, using a scratch directory under
					// ConfigurationManager, before it is moved into place.
					compObj.CompressFileList(arrFiles, szDBPath + "\\" + "~temp_export.cab", true, int.MaxValue);
					
					// File.Move throws when the destination exists, so the old file is removed
					// first.
					if (File.Exists(expObj.m_strFileName))
					{
						File.Delete(expObj.m_strFileName);
					}
					
					File.Move(szDBPath + "\\" + "~temp_export.cab", expObj.m_strFileName);
				}
			}
			catch (Exception ex)
			{
				// An exception at any step turns the reply into REQ_FAIL, and the single
				// OnResponseEx below still runs.
				Trace.WriteLine("[EXCEPTION] SystemMan.Res_ConfigExport() : " + ex.Message);
				ResObj.m_nResCode = RES_CODE.REQ_FAIL;
			}
			
			OnResponseEx(ResObj);
		}
		
		// ---------------------------------------------------
		
		private int Res_MediaServerConfig(RequestObj ResObj)
		{
			// Only a reply whose first item is exactly a MediaServerConfig is examined, so
			// subclasses pass straight through. On a successful alive reply, every channel under
			// the config's Uuid gets the possible-play capability if it is a camera, sensor or
			// relay. Each channel is also added to one server event and removed from every site
			// table.
			if ( ResObj.m_lstData.Count == 0 || ResObj.m_lstData[0].GetType() != typeof(MediaServerConfig) )
			{
				return OnResponseEx(ResObj);
			}


			MediaServerConfig config = (MediaServerConfig)ResObj.m_lstData[0];

			if ( ResObj.m_nSubCommand == SUB_MAN_TYPE.MAN_TYPE_ALIVE && ResObj.m_nResCode == RES_CODE.SUCCESS )
			{
				EventObj evt = new EventObj(EVENT_TYPE.SYS_EVT_SERVER, SUB_EVENT_TYPE.SYS_EVT_VMSVR_DISCONNECTED);
				List<BaseUnit> lst = m_DataCenter.GetChannelWithSubChannels(config.Uuid);
				IList<SiteTable> tbllst = m_DataCenter.GetAllSiteTable();

				foreach (BaseUnit bu in lst)
				{
					if (bu is Camera)
					{
						// OR-ing keeps the other capability bits. Camera matches subclasses
						// through is, while Sensor and Relay require the exact type.
						bu.Capability = bu.Capability | ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY;
					}
					else if (bu.GetType() == typeof(Sensor))
					{
						bu.Capability = bu.Capability | ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY;
					}
					else if (bu.GetType() == typeof(Relay))
					{
						bu.Capability = bu.Capability | ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY;
					}				

					evt.m_lstData.Add(bu);	

					foreach (SiteTable tbl in tbllst)
					{
						tbl.DeleteNode(bu.Uuid);
					}
				}
				// The event is raised once, after all channels are collected and removed from the
				// site tables.
				OnEventEx(evt);
			}
			
			return OnResponseEx(ResObj);
		}
		
		// ---------------------------------------------------
		
		private int Req_ControllerDevice(ref RequestObj ReqObj)
		{
			// Passed unchanged to the backup-device manager.
			return RequestEx(ref ReqObj, MAN_TYPE.MAN_TYPE_BACKUPDEVICE);
		}
		
		// ---------------------------------------------------

		private int Evt_AddObject(EventObj EvtObj)
		{
			// Rejected only when both the Uuid and the data list are empty. Sub-commands not
			// listed below do nothing and still return SUCCESS.
			if (EvtObj.m_Uuid == Guid.Empty && EvtObj.m_lstData.Count == 0)
				return (int)RES_CODE.RES_INVALID_OBJECT;


			switch (EvtObj.m_nSubCommand)
			{
				case SUB_EVENT_TYPE.SYS_EVT_DBCHG_INSM:
				{
					// The first item must be exactly a ManagementServer. Its Uuid roots the
					// sub-channel queries below, and every item, the server included, is added as
					// a channel.
					if ( EvtObj.m_lstData[0].GetType() != typeof(ManagementServer) )
					{
						return (int)RES_CODE.RES_INVALID_MESSAGE;
					}

					BaseUnit ms = (BaseUnit)EvtObj.m_lstData[0];
						
					for ( int i = 0; i < EvtObj.m_lstData.Count; i++ )
					{
						BaseUnit bu = (BaseUnit)EvtObj.m_lstData[i];
						m_DataCenter.AddChannel(ref bu);
					}

					List<BaseUnit> lst;

					lst = new List<BaseUnit>();

					//Recorder 들 
					m_DataCenter.GetSubChannels(ms.Uuid, ref lst, CHANNEL_TYPE.RECORDER);
					// A disabled recorder passes its disabled state down to all of its
					// sub-channels.
					foreach (BaseUnit br in lst)
					{
						if ( br.Disable )
						{
							List<BaseUnit> child = new List<BaseUnit>();
							m_DataCenter.GetSubChannels(br.Uuid, ref child);

							br.Disable = true;

							foreach (BaseUnit bu in child)
							{
								bu.Disable = true;
							}
						}
					}

					// lst is cleared between queries, so each follow-up request carries only the
					// channel type just queried.
					lst.Clear();
					
					//DeviceGorupID
					m_DataCenter.GetSubChannels(ms.Uuid, ref lst, CHANNEL_TYPE.DEVICE_GROUP);
					if (lst.Count > 0)
					{
						RequestObj req = new RequestObj(REQ_TYPE.MEM_REQ, SUB_REQ_TYPE.SUB_OBJECT_SET);
						req.m_nSeqID = GetNextSeqID();
						req.m_lstData.AddRange(lst);
						
						RequestEx(ref req, MAN_TYPE.MAN_TYPE_NETWORK);
					}
					
					lst.Clear();
					
					//Map
					m_DataCenter.GetSubChannels(ms.Uuid, ref lst, CHANNEL_TYPE.MAP);
					if (lst.Count > 0)
					{
						RequestObj req = new RequestObj(REQ_TYPE.MAIN_CLIENT_REQ, SUB_REQ_TYPE.SUB_MAP_ATTR_ADD);
						req.m_nSeqID = GetNextSeqID();
						req.m_lstData.AddRange(lst);

						RequestEx(ref req, MAN_TYPE.MAN_TYPE_MAP);
					}
					
					// The event is raised only after the device-group and map requests have been
					// issued.
					OnEventEx(EvtObj);
					
				}
					break;
				
				case SUB_EVENT_TYPE.SYS_EVT_RESET_CTRLSVR:
				{
					// A controller-server reset is refused if its Uuid is already known. When the
					// first item has a parent, every item is also pushed to the network manager
					// after the event.
					if (m_DataCenter.GetChannel(EvtObj.m_Uuid) != null)
					{
						return (int)RES_CODE.OBJ_ALREADY_EXISTS;
					}
					for (int i = 0; i < EvtObj.m_lstData.Count; i++)
					{
						BaseUnit bu = (BaseUnit)EvtObj.m_lstData[i];
						m_DataCenter.AddChannel(ref bu);
					}

					OnEventEx(EvtObj);

					if (((BaseUnit)EvtObj.m_lstData[0]).ParentUuid != Guid.Empty)
					{
						RequestObj req = new RequestObj(REQ_TYPE.MEM_REQ, SUB_REQ_TYPE.SUB_OBJECT_SET);
						req.m_nSeqID = GetNextSeqID();
						foreach (BaseUnit item in EvtObj.m_lstData)
						{
							req.m_lstData.Add(item);
						}
						RequestEx(ref req, MAN_TYPE.MAN_TYPE_NETWORK);
					}
				}
					break;
				case SUB_EVENT_TYPE.SYS_EVT_RESET_MATRIX:
				{
					// This follows the controller-server pattern, but the follow-up goes to the
					// controller manager as a user-control group request.
					if (m_DataCenter.GetChannel(EvtObj.m_Uuid) != null)
					{	// 이미 추가된 경우
						return (int)RES_CODE.OBJ_ALREADY_EXISTS;
					}
					for (int i = 0; i < EvtObj.m_lstData.Count; i++)
					{
						BaseUnit bu = (BaseUnit)EvtObj.m_lstData[i];
						m_DataCenter.AddChannel(ref bu);
					}

					OnEventEx(EvtObj);

					if (((BaseUnit)EvtObj.m_lstData[0]).ParentUuid != Guid.Empty)
					{
                        RequestObj req = new RequestObj(REQ_TYPE.MODNVR_REQ, SUB_REQ_TYPE.SUB_USER_CTRL_GROUP_REQ);
						req.m_nSeqID = GetNextSeqID();
						foreach (BaseUnit item in EvtObj.m_lstData)
						{
							req.m_lstData.Add(item);
						}
						RequestEx(ref req, MAN_TYPE.MAN_TYPE_CONTROLLER);
					}
				}
					break;
				case SUB_EVENT_TYPE.SYS_EVT_CAM:
				case SUB_EVENT_TYPE.SYS_EVT_SENSOR:
				case SUB_EVENT_TYPE.SYS_EVT_RELAY:
				case SUB_EVENT_TYPE.SYS_EVT_CTRLDEV:
				case SUB_EVENT_TYPE.SYS_EVT_CTRLSVR_RELAY:
				case SUB_EVENT_TYPE.SYS_EVT_CTRLSVR_SENSOR:
				{
					// For group additions, the event list is rebuilt to hold the data center's own
					// instance of each channel. New channels are added, and known ones replace the
					// incoming copy.
					if ( EvtObj.m_nParam == (int)CHANNEL_TYPE.SMA_VS_GROUP )
					{
						List<BaseObj> lstRecorders = EvtObj.m_lstData.FindAll(obj => obj is Recorder);

						List<BaseObj> lstChannels = EvtObj.m_lstData.FindAll(obj => obj is BaseUnit);

						// FindAll returns new lists, so clearing the event list here leaves both
						// lookups intact.
						EvtObj.m_lstData.Clear();
						
						m_DataCenter.Lock();
						for (int i = 0; i < lstChannels.Count; i++)
						{
							BaseUnit bu = (BaseUnit)lstChannels[i];
							BaseUnit existing = null;
							if ((existing = m_DataCenter.GetChannel(bu.Uuid)) == null)
							{
								m_DataCenter.AddChannel(ref bu);
								
								EvtObj.m_lstData.Add(bu);
							}
							else
							{
								EvtObj.m_lstData.Add(existing);
							}

							// A channel whose parent recorder was not in the event gets that
							// parent looked up, so every affected recorder already in the data
							// center receives an update request after the event is raised.
							if (bu is BaseChannel && lstRecorders.Find(obj => obj.Uuid == bu.ParentUuid) == null)
							{
								BaseObj parent = m_DataCenter.GetChannel(bu.ParentUuid);
								if (parent != null)
								{
									lstRecorders.Add(parent);
								}
							}
						}

						// Lookups and additions happen between Lock and UnLock. The event and the
						// recorder requests follow only after the lock is released.
						m_DataCenter.UnLock();
						
						OnEventEx(EvtObj);
						
						// Each recorder gets one update request. For example, two cameras under
						// recorder R, where R is absent from the event, add R once: the second
						// camera's Find already sees it.
						foreach (BaseObj rec in lstRecorders)
						{
							RequestObj req = new RequestObj(REQ_TYPE.MEM_REQ, SUB_REQ_TYPE.SUB_RECORDER_UPDATE);
							req.m_nSeqID = GetNextSeqID();
							req.m_lstData.Add(rec);
							
							RequestEx(ref req, MAN_TYPE.MAN_TYPE_NETWORK);
						}						
					}
					else
					{
						// Outside group mode, channels are added after the duplicate check, and
						// this branch raises no event.
						if (m_DataCenter.GetChannel(EvtObj.m_Uuid) != null)
						{	// 이미 추가된 경우
							return (int)RES_CODE.OBJ_ALREADY_EXISTS;
						}
						for (int i = 0; i < EvtObj.m_lstData.Count; i++)
						{
							BaseUnit bu = (BaseUnit)EvtObj.m_lstData[i];
							m_DataCenter.AddChannel(ref bu);
						}
					}

				}
				break;
				case SUB_EVENT_TYPE.SYS_EVT_USR:
				case SUB_EVENT_TYPE.SYS_EVT_USRGRP:
				case SUB_EVENT_TYPE.SYS_EVT_RULE:
				case SUB_EVENT_TYPE.SYS_EVT_GRP:
				case SUB_EVENT_TYPE.SYS_EVT_ACTION:
				case SUB_EVENT_TYPE.SYS_EVT_MAP:
				case SUB_EVENT_TYPE.SYS_EVT_USER_VARIABLE:
				case SUB_EVENT_TYPE.SYS_EVT_INITIAL_CONFIG:
				case SUB_EVENT_TYPE.SYS_EVT_GPS:
				case SUB_EVENT_TYPE.SYS_EVT_EXTENSION:
				case SUB_EVENT_TYPE.SYS_EVT_DBCHG_DVGRP:
					// Items that are neither units nor configs are skipped. A video user group
					// also gets a site table keyed by its own Uuid and parent.
					m_DataCenter.Lock();
				
					if (m_DataCenter.GetChannel(EvtObj.m_Uuid) != null)
					{
						// The lock is released before the early return.
						m_DataCenter.UnLock();
						return (int)RES_CODE.OBJ_ALREADY_EXISTS;
					}
					foreach (BaseObj bo in EvtObj.m_lstData)
					{
						if (bo is BaseUnit)
						{
							BaseUnit bu = (BaseUnit)bo;
							m_DataCenter.AddChannel(ref bu);
						}
						else if (bo is BaseConfig)
						{
							BaseConfig bu = (BaseConfig)bo;
							m_DataCenter.AddConfig(ref bu);
							if (bu is UserGroup && ((UserGroup)bu).m_userGroupType == USER_GROUP_TYPE.USERGROUP_TYPE_VIDEO)
							{
								SiteTable tbl = new SiteTable(bu.Uuid, bu.ParentUuid);
								m_DataCenter.AddSiteTable(bu.Uuid, tbl);
							}
						}
					}

					m_DataCenter.UnLock();
					OnEventEx(EvtObj);												
					break;
				case SUB_EVENT_TYPE.SYS_EVT_UIINFO:
				case SUB_EVENT_TYPE.SYS_EVT_USRINFO:
				{
					RequestObj req = new RequestObj(REQ_TYPE.MAIN_CLIENT_REQ, SUB_REQ_TYPE.SUB_MAP_ATTR_ADD);
					req.m_nSeqID = CommUtil.GetNextSeqID();
					// The request shares the event's list instance rather than a copy, so the
					// event raised below carries the same objects.
					req.m_lstData = EvtObj.m_lstData;
					
					RequestEx(ref req, MAN_TYPE.MAN_TYPE_MAP);
					
					// The event is raised only to the GUI service manager.
					OnEventEx(EvtObj, new List<MAN_TYPE>{MAN_TYPE.MAN_TYPE_GUI_SERVICE});
				}
					break;
				case SUB_EVENT_TYPE.SYS_EVT_FILE:
				case SUB_EVENT_TYPE.SYS_EVT_FOLDER:
				case SUB_EVENT_TYPE.SYS_EVT_BACKUP:
				case SUB_EVENT_TYPE.SYS_EVT_LOG:
					// These events are not stored, only passed on to the GUI service manager.
					OnEventEx(EvtObj, new List<MAN_TYPE>{MAN_TYPE.MAN_TYPE_GUI_SERVICE});
					break;
			}

			return (int)RES_CODE.SUCCESS;
		}
	}
}
