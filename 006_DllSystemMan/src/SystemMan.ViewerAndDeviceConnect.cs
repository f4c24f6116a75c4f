/*
 * Handles requests to show or close viewer windows, and keeps device connection state in the
 * shared data center up to date. Req_ShowViewer either brings an already registered manager's form
 * to the front or creates a new one; closing the last live-type view can instead end the whole
 * program. Req_DeviceConnect copies a user's edits onto the data center's channel and forwards
 * them to DATAMAN. Res_DeviceConnect and Evt_DeviceConnect merge reported device state into those
 * stored channels while holding Lock/UnLock, then pass the stored objects on in responses, events
 * and media status changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.IManager;
using CommonLib.Control;

using LogLib;

namespace DllSystemMan
{
	public partial class SystemMan : BaseFormMan
	{
		/// <summary>
		/// Precondition: the first data item must be a ShowViewer. This cast runs before the try,
		/// so a failure here is not turned into RES_INVALID by the catch.
		/// </summary>
		private int Req_ShowViewer(RequestObj ReqObj)
		{
			ShowViewer Info = (ShowViewer)ReqObj.m_lstData[0];
			IManInputSink Observer = null;
			int nResult = 0;
			try
			{
				// m_bShow picks the open path; otherwise the request closes the manager of that
				// type.
				if (Info.m_bShow)
				{
					switch (Info.m_nManType)
					{
						case MAN_TYPE.LIVE_MAN:
						case MAN_TYPE.LPR_LIVE_MAN:
						case MAN_TYPE.EVENT_MAN:
						case MAN_TYPE.RECORDER_MAN:
						case MAN_TYPE.EPOS_MAN:
						// These manager types exist at most once each. If a sink is already
						// registered, its form is restored and activated and RES_WORK_STATUS is
						// returned early. If the sink exists but its DestMan is not a BaseFormMan,
						// no response is sent here and control goes on to the tooltip event.
						case MAN_TYPE.MAIN_MAN:
							//existing
							if ((Observer = GetInputSink(Info.m_nManType)) != null)
							{
								BaseFormMan ExistingFormMan = Observer.DestMan as BaseFormMan;
								if (ExistingFormMan != null)
								{
									if (ExistingFormMan.WindowState == FormWindowState.Minimized)
										ExistingFormMan.WindowState = FormWindowState.Normal;
									ExistingFormMan.Activate();
									ReqObj.m_nResCode = RES_CODE.RES_WORK_STATUS;
									return OnResponse(ReqObj);
								}
							}
								//new
							else
							{
								// Collecting first lets CheckMemory measure after freed objects
								// are gone. The viewer count is checked for the total after adding
								// one, so with 2 monitors in use it checks 3. On failure, 0 is
								// returned without a response from this method.
								GC.Collect();
								if ((CheckMemory(ReqObj) == false) || (CheckViewerCnt(m_nCurMultiMonCnt + 1) == false))
									return 0;

								CreateFormMan(Info.m_nManType, new Point(0, 0));
								nResult = OnResponse(ReqObj);
							}

							// Notification Event
							EventObj Evt = new EventObj(EVENT_TYPE.EVT_SEND_TOOLTIP);
							Evt.m_lstData.Add(Info);
							OnEventEx(Evt, new List<MAN_TYPE> () { MAN_TYPE.POPUP_MAN, MAN_TYPE.VIEWER_MAN });

							break;

						case MAN_TYPE.PLAYBACK_MAN:
						case MAN_TYPE.BACKUP_MAN:
						case MAN_TYPE.LPR_MAN:
							// If one is already open, LPR_MAN gets a tooltip event carrying Info,
							// while the other two have their forms restored and activated. All
							// three then answer RES_WORK_STATUS.
							if ((Observer = GetInputSink(Info.m_nManType)) != null)
							{
								BaseFormMan EtxExt = Observer.DestMan as BaseFormMan;
								if (Info.m_nManType == MAN_TYPE.LPR_MAN)
								{
									EventObj eLRP = new EventObj(EVENT_TYPE.EVT_SEND_TOOLTIP);
									eLRP.m_lstData.Add(Info);
									OnEventEx(eLRP, new List<MAN_TYPE>() { MAN_TYPE.LPR_MAN });
								}
								else if (EtxExt != null)
								{
									if (EtxExt.WindowState == FormWindowState.Minimized)
										EtxExt.WindowState = FormWindowState.Normal;
									EtxExt.Activate();
								}

								ReqObj.m_nResCode = RES_CODE.RES_WORK_STATUS;
							}
							else
							{
								// The new form is placed at the requesting manager's form
								// location, shifted by half that form's size. A requester at
								// (100,50) sized 800x600 gives (500,350). If the requester has no
								// sink, this access throws and the catch returns RES_INVALID.
								BaseFormMan ExistFormMan = GetInputSink(ReqObj.PeekLastManType()).DestMan as BaseFormMan;
								Point Location = new Point(0, 0);
								if (ExistFormMan != null)
								{
									Location = ExistFormMan.Location;
									Location.Offset(ExistFormMan.Width / 2, ExistFormMan.Height / 2);
								}
								CreateFormMan(Info.m_nManType, Location);
								if (Info.m_nManType == MAN_TYPE.BACKUP_MAN)
								{
									// Opening the backup window is logged here, and closing it is
									// logged in the close path.
									InsertLog(ReqObj);
								}
							}

							// For a newly created form the response code is left as it came in.
							return this.OnResponse(ReqObj);

							// PreferenceMan
						case MAN_TYPE.PREFERENCE_MAN:
							// The preference window is never created here. It is only moved and
							// notified if it already exists; otherwise the answer is
							// RES_NOT_AVAILABLE.
							if ((Observer = GetInputSink(Info.m_nManType)) != null)
							{
								BaseFormMan PrefMan = Observer.DestMan as BaseFormMan;
								if (PrefMan != null)
								{
									BaseFormMan viewerForm = GetInputSink(ReqObj.PeekLastManType()).DestMan as BaseFormMan;
									if (viewerForm != null)
									{
										Point uLocation = viewerForm.Location;
										// The form is offset from the requester's centre. For
										// example, a requester at (0,0) sized 1920x1080 puts it at
										// (448,156).
										uLocation.Offset(viewerForm.Width / 2 - 512, viewerForm.Height / 2 - 384);
										PrefMan.Location = uLocation;
									}
								}
								EventObj eLRP = new EventObj(EVENT_TYPE.EVT_SEND_TOOLTIP);
								eLRP.m_lstData.Add(Info);
								OnEventEx(eLRP, new List<MAN_TYPE>() { MAN_TYPE.PREFERENCE_MAN });
							}
							else
							{
								ReqObj.m_nResCode = RES_CODE.RES_NOT_AVAILABLE;
							}
							return OnResponse(ReqObj);
					}
				}
				else
				{
					// Closing something that isn't registered answers RES_NOT_AVAILABLE.
					if ((Observer = GetInputSink(Info.m_nManType)) == null)
					{
						ReqObj.m_nResCode = RES_CODE.RES_NOT_AVAILABLE;
						return OnResponse(ReqObj);
					}

					switch (Info.m_nManType)
					{
						case MAN_TYPE.LIVE_MAN:
						case MAN_TYPE.LPR_LIVE_MAN:
						case MAN_TYPE.EVENT_MAN:
						case MAN_TYPE.RECORDER_MAN:
						case MAN_TYPE.EPOS_MAN:
						case MAN_TYPE.MAIN_MAN:
							// Close 할때 메인 체크
							if (m_nStatus != SERVICE_STATUS.Stop)
							{
								// System 종료 처리

								if (GetViewManCount() == 1)
								{
									// This runs while the service is not stopped and this is the
									// only view manager, so closing it means exiting. The confirm
									// dialog opens on the screen holding the form, or on the
									// primary screen if there is none.
									BaseFormMan TargetMan = GetInputSink(Info.m_nManType).DestMan as BaseFormMan;
									Screen Cur = (TargetMan != null) ? Screen.FromControl(TargetMan) : Screen.PrimaryScreen;
									CommonMessageForms.TwoBtnForm TwoBtnForm = new CommonMessageForms.TwoBtnForm("Exit Program", CommonMessageForms.MSG_IMAGE_TYPE.Question, CommonMessageForms.MSG_FORM_TYPE.CENTER, Cur);
									if (Info.m_nManType == MAN_TYPE.MAIN_MAN)
										TwoBtnForm.MessageText = Language.GetInstance().GetText("IDS_CMS_EXIT_PROGRAM");
									else
										TwoBtnForm.MessageText = Language.GetInstance().GetText("IDS_CMS_EXIT_CONSOLE");

									if (TwoBtnForm.ShowDialog() == DialogResult.OK)
									{
										// Only a running service sends REQ_CONNECT to LOG_MAN. The
										// status ends up Stop either way.
										if (m_nStatus == SERVICE_STATUS.Run)
										{
											// mangement status
											m_nStatus = SERVICE_STATUS.Stop;
											RequestObj Req = new RequestObj(REQ_TYPE.REQ_CONNECT);
											Req.m_nSeqID = GetNextSeqID();
											RequestEx(ref Req, MAN_TYPE.LOG_MAN);
										}
										m_nStatus = SERVICE_STATUS.Stop;
										nResult = OnResponse(ReqObj);

										//viewer 닫을때 rmeove 를 안한다면 stopservice 를 다시.. 난감함.
										if (TargetMan != null)
											TargetMan.StopService();

										// Shutdown order: the status is already Stop, the caller
										// has its response and the form's service is stopped. Then
										// the monitor count is reset and the sink removed before
										// Fire_Close.
										m_nCurMultiMonCnt = 0;
										DeleteInputSink(Info.m_nManType);

										Fire_Close();
									}
									else
									{
										// If the user declines, the view stays open and the caller
										// gets RES_CANCEL.
										ReqObj.m_nResCode = RES_CODE.RES_CANCEL;
										nResult = OnResponse(ReqObj);
									}
									// Both dialog outcomes return 0, not nResult.
									return 0;
								}
							}
							// If this is not the last view, or the service is already stopped, the
							// manager is simply closed after responding.
							nResult = OnResponse(ReqObj);
							DeleteViewMan(Info.m_nManType);

							//viewer man 이 종료되면 껏던 이벤트 리스너로 모두 켜준다.
							if (GetInputSink(MAN_TYPE.LIVE_MAN) == null && GetInputSink(MAN_TYPE.LPR_LIVE_MAN) == null)
							{
								// Once neither live view remains, VIEWER_MAN is told that monitor
								// positions changed.
								EventObj Evt = new EventObj(EVENT_TYPE.EVT_SYSTEM, SUB_EVENT_TYPE.EVT_SYS_MON_POSITION_CHANGED);
								OnEventEx(Evt, new List<MAN_TYPE>() { MAN_TYPE.VIEWER_MAN }); // modified(120904) PlaybackMan to ViewerMan for OSD
							}
							break;

						case MAN_TYPE.PLAYBACK_MAN:
						case MAN_TYPE.BACKUP_MAN:
						case MAN_TYPE.LPR_MAN:
							// The response is sent before the form is torn down.
							nResult = OnResponse(ReqObj);
							DeleteViewMan(Info.m_nManType);
							if (Info.m_nManType == MAN_TYPE.BACKUP_MAN)
							{
								InsertLog(ReqObj);
							}
							break;
					}
				}
			}
			catch (Exception exp)
			{
				Trace.WriteLine(string.Format("[EXCEPTION] SystemMan.Req_ShowViewer (CMD:{0}) : {1}", ReqObj.m_nCommand, exp.Message));
				// The catch only traces and returns RES_INVALID. No OnResponse is sent from it.
				return (int)RES_CODE.RES_INVALID;
			}
			finally
			{
				// This runs on every exit, including the early returns above.
				GC.Collect();
			}

			return nResult;
		}

		/// <summary>
		/// Does nothing if no sink is registered. Otherwise the sink is removed before the form is
		/// stopped and closed.
		/// </summary>
		private void DeleteViewMan(MAN_TYPE nManType)
		{
			IManInputSink Observer = GetInputSink(nManType);
			if (Observer == null)
				return;

			BaseFormMan TargetMan = Observer.DestMan as BaseFormMan;
			DeleteInputSink(nManType); //set to null then stop, close.

			if (TargetMan != null)
			{
				TargetMan.StopService();
				TargetMan.Close();
			}
		}

		/// <summary>
		/// Does no work and reports 0.
		/// </summary>
		private int Evt_InitSystem(EventObj EvtObj)
		{
			return 0;
		}

		/// <summary>
		/// Precondition: the first data item must be a BaseUnit, and an empty list throws since
		/// nothing here catches it. Create and remove go to DATAMAN unchanged. Update, change and
		/// queue-connect first write the edits into the stored channel. Any other command gets
		/// RES_NOT_SUPPORTED.
		/// </summary>
		private int Req_DeviceConnect(RequestObj ReqObj)
		{
			BaseUnit Unit = (ReqObj.m_lstData[0] as BaseUnit);
			if (Unit == null)
				return (int)RES_CODE.RES_PARAM_IS_NULL;

			if ((ReqObj.m_nCommand == REQ_TYPE.REQ_CREATE) || (ReqObj.m_nCommand == REQ_TYPE.REQ_REMOVE))
				return RequestEx(ref ReqObj, MAN_TYPE.DATAMAN);
			else if ((ReqObj.m_nCommand == REQ_TYPE.REQ_UPDATE) || (ReqObj.m_nCommand == REQ_TYPE.REQ_CHANGE) || (ReqObj.m_nCommand == REQ_TYPE.DEVICE_QUEUE_CONN))
			{
				// An unknown Uuid returns 0 without forwarding anything.
				BaseUnit Channel = m_DataCenter.GetChannel(Unit.Uuid);
				if (Channel == null)
					return 0;

				// The casts assume the stored channel has the same type as the incoming unit; a
				// mismatch throws InvalidCastException.
				if (Unit is Recorder)
				{						
					((Recorder)Channel).NetInfo = ((Recorder)Unit).NetInfo.Copy();					
					Channel.Disable = Unit.Disable;
					m_DataCenter.UpdateChannel(Channel);
				}
				else if (Unit is Camera)
				{
					((Camera)Channel).ChannelSubType = ((Camera)Unit).ChannelSubType;
					((Camera)Channel).m_lstProfile = new Dictionary<PROFILE_TYPE, ushort>(((Camera)Unit).m_lstProfile);
					((Camera)Channel).m_fAngle = ((Camera)Unit).m_fAngle;
					((Camera)Channel).m_nInstType = ((Camera)Unit).m_nInstType;
					((Camera)Channel).m_nPtclType = ((Camera)Unit).m_nPtclType;
					((Camera)Channel).m_nLensType = ((Camera)Unit).m_nLensType;
					((Camera)Channel).m_bVideoOn = ((Camera)Unit).m_bVideoOn;
					((Camera)Channel).m_bAudioOn = ((Camera)Unit).m_bAudioOn;
					((Camera)Channel).m_bCovert = ((Camera)Unit).m_bCovert;
					((Camera)Channel).m_strShortCut = ((Camera)Unit).m_strShortCut;
				
					((Camera)Channel).NetInfo = ((Camera)Unit).NetInfo.Copy();
					// The profile dictionary is rebuilt as a new Dictionary, so later changes to
					// the request's dictionary don't reach the stored camera.
					Channel.Disable = Unit.Disable;
					if (Unit is PanoramaCamera)
					{
						((PanoramaCamera)Channel).m_nFrameRate = ((PanoramaCamera)Unit).m_nFrameRate;
						((PanoramaCamera)Channel).m_nProfileType = ((PanoramaCamera)Unit).m_nProfileType;
					}
					m_DataCenter.UpdateChannel(Channel);
				}

				return RequestEx(ref ReqObj, MAN_TYPE.DATAMAN);
			}
			return (int)RES_CODE.RES_NOT_SUPPORTED;
		}

		private int Res_DeviceConnect(RequestObj ResObj)
		{
			int nResult = 0;
			// This is the manager at the end of the route, used as the source when notifying.
			MAN_TYPE nRet = ResObj.PeekLastManType();
			if (ResObj.m_nCommand == REQ_TYPE.REQ_CREATE)
			{
				// Only create with ADD or ADD_SUB is handled here. Every other command falls
				// through to the status merge below.
				if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD ||
					 ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_SUB)
				{
					if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
					{
						m_DataCenter.Lock();
						// Anything that isn't a unit or entity is dropped from the response data.
						ResObj.m_lstData = ResObj.m_lstData.FindAll(obj => (obj is BaseUnit || obj is BaseEntity)); //viewer in client 에서 channel group 이 안계측됨.

						foreach (BaseObj Obj in ResObj.m_lstData)
						{
							if (Obj is BaseUnit)
							{
								BaseUnit Channel = (BaseUnit)Obj;
								m_DataCenter.AddChannel(ref Channel);
							}
							else if (Obj is BaseEntity)
							{
								BaseEntity Entity = (BaseEntity)Obj;
								m_DataCenter.AddEntity(ref Entity);
							}
						}
						// The lock is released before responding, so OnResponseEx runs outside it.
						m_DataCenter.UnLock();
						nResult = OnResponseEx(ResObj);

						EventObj Evt = null;
						// ADD raises EVT_ADD. ADD_SUB raises EVT_CHANGE_VIEWTREE.
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD)
							Evt = new EventObj(EVENT_TYPE.EVT_UPDATE, SUB_EVENT_TYPE.EVT_ADD);
						else
							Evt = new EventObj(EVENT_TYPE.EVT_UPDATE, SUB_EVENT_TYPE.EVT_CHANGE_VIEWTREE);

						// This assumes the first kept item is a BaseUnit; an entity first would
						// make this cast throw.
						Evt.m_Uuid = ((BaseUnit)ResObj.m_lstData[0]).Uuid;
						foreach (BaseObj Obj in ResObj.m_lstData)
						{
							// Only BaseChannel items that the data center now holds are carried in
							// the event.
							if (Obj is BaseChannel)
							{
								BaseUnit Channel = (BaseUnit)Obj;
								if (m_DataCenter.GetChannel(Channel.Uuid) != null)
								{
									Evt.m_lstData.Add(Channel);//produce three record.
								}
							}
						}

						NotifyEventWithoutOwner(Evt, nRet, MAN_TYPE.NONE);
						return nResult;
					}
					else
					{
						nResult = OnResponseEx(ResObj);
						return nResult;
					}
				}
			}

			// This flag records whether any stored status actually changed. It gates the
			// sub-channel update below.
			bool bStateChanged = false; //if not then dont fire event....

			m_DataCenter.Lock();
			// The response list is refilled with the data center's own channel objects, so
			// responses and events carry stored instances rather than the received ones.
			List<BaseObj> lstUnits = ResObj.m_lstData.FindAll(obj => (obj is BaseUnit));

			ResObj.m_lstData.Clear();

			foreach (BaseUnit Unit in lstUnits)
			{
				BaseUnit Channel = m_DataCenter.GetChannel(Unit.Uuid);
				if (Channel == null)
					continue;

				// A stored channel of a different type counts as expired and is skipped, as is an
				// unknown Uuid.
				if (Unit.GetType() != Channel.GetType())
					continue;                 //Expired.

				if (Channel.Status != Unit.Status)
					bStateChanged = true;

				Channel.Status = Unit.Status;
				// Detail fields are copied only when the Connected bit is set, or when the result
				// is RES_ILLEGAL_AUTHENTICATION. Otherwise only Status changes.
				if ((Unit.Status & ENTITY_STATUS.Connected) == ENTITY_STATUS.Connected || ResObj.m_nResCode == RES_CODE.RES_ILLEGAL_AUTHENTICATION)
				{
					Channel.Capability = Unit.Capability;
					Channel.PeerAddress = Unit.PeerAddress;
					Channel.Name2 = Unit.Name2;
					if (Unit is MediaGateway)
						((MediaGateway)Channel).m_bTranscoderLicense = ((MediaGateway)Unit).m_bTranscoderLicense;
					else if (Unit is Recorder)
					{
						((Recorder)Channel).UserAuthorityKey = ((Recorder)Unit).UserAuthorityKey;
						((Recorder)Channel).SetupURI = ((Recorder)Unit).SetupURI;

						// A recorder's NetInfo is replaced only for ADD and ADD_MONITORING. A
						// camera's NetInfo is replaced only for ADD_SUB and ADD_MONITORING_SUB.
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_MONITORING)
							((Recorder)Channel).NetInfo = ((Recorder)Unit).NetInfo.Copy();

						Channel.Disable = Unit.Disable;
					}
					else if (Unit is Camera)
					{
						((Camera)Channel).m_nPtzCap = ((Camera)Unit).m_nPtzCap;
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_SUB || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_MONITORING_SUB)
							((Camera)Channel).NetInfo = ((Camera)Unit).NetInfo.Copy();

						((Camera)Channel).SetupURI = ((Camera)Unit).SetupURI;
						Channel.Disable = Unit.Disable;
					}
					else if (Unit is Sensor)
					{
						((Sensor)Channel).m_lstCameraGuid.Clear();
						((Sensor)Channel).m_lstCameraGuid.AddRange(((Sensor)Unit).m_lstCameraGuid);
					}
					else if ((Unit is Epos) && !(Unit is Relay)) //no data
					{
						((Epos)Channel).m_lstCameraGuid.Clear();
						((Epos)Channel).m_lstCameraGuid.AddRange(((Epos)Unit).m_lstCameraGuid);
					}
				}
				m_DataCenter.UpdateChannel(Channel);
				ResObj.m_lstData.Add(Channel);
			}

			m_DataCenter.UnLock();
			// This runs when status changed and the list holds exactly one exact Recorder (derived
			// types don't match). Its sub-channels then take its status and are appended. A
			// recorder with 4 sub-channels yields 5 items.
			if (bStateChanged && ResObj.m_lstData.Count == 1 && ResObj.m_lstData[0].GetType() == typeof(Recorder))
			{
				m_DataCenter.Lock();
				List<BaseUnit> lstChannels = new List<BaseUnit>();
				BaseUnit Unit = (BaseUnit)ResObj.m_lstData[0];
				m_DataCenter.GetSubChannels(Unit.Uuid, ref lstChannels);
				for (int nIndex = 0; nIndex < lstChannels.Count; nIndex++)
				{
					BaseUnit Channel = lstChannels[nIndex];
					Channel.Status = Unit.Status;
					ResObj.m_lstData.Add(Channel);
				}
				m_DataCenter.UnLock();
			}
			nResult = OnResponseEx(ResObj);
			// Only cameras get media status changes. Success marks them connected, and anything
			// else marks them disconnected.
			List<BaseObj> lstMedia = ResObj.m_lstData.FindAll(obj => (obj is Camera));
			if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
				m_MedProvider.ChangeMediaStatus(lstMedia, EVENT_TYPE.EVT_CONNECTION);
			else
			{
				//device registration failed
				m_MedProvider.ChangeMediaStatus(lstMedia, EVENT_TYPE.EVT_DISCONNECTION);

				//If Device have dual version on same ip 
				//first entry in device search user level == 0 second device search user level != 0
				if (ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0].GetType() == typeof(Recorder))
				{
					// This runs after a failure for a recorder whose AuthAgent authority is above
					// 0. An authority search is then issued using its Uuid and ParentUuid.
					Recorder nvr = (Recorder)ResObj.m_lstData[0];
					AuthAgent DevAuth = m_AuthStatus.GetAuthAgent(nvr.Uuid);
					if (DevAuth != null && DevAuth.Authority > 0)
					{
						RequestObj SerRequest = new RequestObj(REQ_TYPE.REQ_SEARCH, SUB_REQ_TYPE.SUB_REQ_SENSE);
						SearchAuthority AuthObj = new SearchAuthority();
						AuthObj.Uuid = nvr.Uuid;
						AuthObj.ParentUuid = nvr.ParentUuid;
						SerRequest.m_lstData.Add(AuthObj);
						Req_SearchAuthority(ref SerRequest);
					}
				}
			}

			// Success becomes EVT_DEVICE_CONNECT with sub-command EVT_ADD. Any other result
			// becomes EVT_DEVICE_DISCONNECT.
			EventObj Event = new EventObj(ResObj.m_nResCode == RES_CODE.RES_SUCCESS ? EVENT_TYPE.EVT_DEVICE_CONNECT : EVENT_TYPE.EVT_DEVICE_DISCONNECT);
			if (Event.m_nCommand == EVENT_TYPE.EVT_DEVICE_CONNECT)
				Event.m_nSubCommand = SUB_EVENT_TYPE.EVT_ADD;
			// A response none of whose units are still held names no unit.
			Event.m_Uuid = ResObj.m_lstData.Count > 0 ? ((BaseUnit)ResObj.m_lstData[0]).Uuid : Guid.Empty;
			Event.m_lstData.AddRange(ResObj.m_lstData);

			NotifyEventWithoutOwner(Event, nRet, MAN_TYPE.NONE);

			return nResult;
		}

		private int Evt_DeviceConnect(EventObj EvtObj)
		{
			
			// A Log as the first item goes only to EVENT_MAN and skips the merge.
			if (EvtObj.m_lstData.Count > 0 && EvtObj.m_lstData[0].GetType() == typeof(Log))
			{
				return (int)OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.EVENT_MAN });
			}
			else if (EvtObj.m_lstData.Count > 0)
			{
				// This mirrors the merge in Res_DeviceConnect, except that detail fields are
				// copied whatever the status is, and NetInfo is never touched.
				List<BaseObj> lstUnits = EvtObj.m_lstData.FindAll(obj => (obj is BaseUnit));
				EvtObj.m_lstData.Clear();

				foreach (BaseUnit Unit in lstUnits)
				{
					if (Unit.Uuid == Guid.Empty) 
					{
						// An empty Uuid is traced and skipped.
						Trace.WriteLine("[EXCEPTION] Evt_DeviceConnect : m_nUID = 0 ");
						continue;
					}
					BaseUnit Channel = m_DataCenter.GetChannel(Unit.Uuid);
					if (Channel == null)
						continue;

					if (Unit.GetType() != Channel.GetType()) //expired.
						continue;

					Channel.Status = Unit.Status;
					Channel.Disable = Unit.Disable;

					if (Unit is MediaGateway)
						((MediaGateway)Channel).m_bTranscoderLicense = ((MediaGateway)Unit).m_bTranscoderLicense;
					else if (Unit is Recorder)
					{
						((Recorder)Channel).UserAuthorityKey = ((Recorder)Unit).UserAuthorityKey;
						((Recorder)Channel).SetupURI = ((Recorder)Unit).SetupURI;
					}

					Channel.Capability = Unit.Capability;
					Channel.PeerAddress = Unit.PeerAddress;
					Channel.Name2 = Unit.Name2;

					if (Unit is Recorder)
					{
						Channel.Disable = Unit.Disable;
					}
					else if (Unit is Camera)
					{
						Channel.Disable = Unit.Disable;
						((Camera)Channel).SetupURI = ((Camera)Unit).SetupURI;
					}
					else if (Unit is Sensor)
					{
						((Sensor)Channel).m_lstCameraGuid.Clear();
						((Sensor)Channel).m_lstCameraGuid.AddRange(((Sensor)Unit).m_lstCameraGuid);
					}
					else if ((Unit is Epos) && !(Unit is Relay)) //no data
					{
						((Epos)Channel).m_lstCameraGuid.Clear();
						((Epos)Channel).m_lstCameraGuid.AddRange(((Epos)Unit).m_lstCameraGuid);
					}

					m_DataCenter.UpdateChannel(Channel);
					EvtObj.m_lstData.Add(Channel);
				}

				// Only connected cameras and connected Epos units are reported to the media
				// provider. Disconnected ones are not reported from here.
				List<BaseObj> lstMedia = EvtObj.m_lstData.FindAll(data => (data is Camera && (((BaseUnit)data).Status & ENTITY_STATUS.Connected) == ENTITY_STATUS.Connected));
				m_MedProvider.ChangeMediaStatus(lstMedia, EVENT_TYPE.EVT_CONNECTION);

				List<BaseObj> lstMediaEpos = EvtObj.m_lstData.FindAll(data => (data is Epos && (((BaseUnit)data).Status & ENTITY_STATUS.Connected) == ENTITY_STATUS.Connected));
				m_MedProvider.ChangeMediaStatus(lstMediaEpos, EVENT_TYPE.EVT_CONNECTION);
			}
			else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.EVT_NVR_CONNECT) //nvr
			{
				// This path runs with no data items. The recorder itself is marked Connected, and
				// its sub-channels are left as they are.
				BaseUnit Unit = m_DataCenter.GetChannel(EvtObj.m_Uuid);
				if (Unit != null)
				{
					Unit.Status = ENTITY_STATUS.Connected;
					EvtObj.m_lstData.Add(Unit);
				}
			}
			else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.EVT_NVR_DISCONNECT)
			{
				// The recorder and all its sub-channels are set to CONNFAIL. Neither NVR path
				// calls UpdateChannel.
				List<BaseUnit> lstChannels = m_DataCenter.GetChannelWithSubChannels(EvtObj.m_Uuid);

				foreach (BaseUnit Unit in lstChannels)
				{
					Unit.Status = ENTITY_STATUS.CONNFAIL;
					EvtObj.m_lstData.Add(Unit);
				}
			}
			// Passes null as the target list. Whatever was collected above goes with the event.
			return (int)OnEventEx(EvtObj, null);
		}
	}
}
