/*
 * Handles the system-level requests of SystemMan and the answers that come back for them. Most
 * handlers turn a RequestObj into an EventObj aimed at a fixed set of managers, or pass the
 * request on to DB_ACCESS through RequestEx. The Res_ methods take the answers and update shared
 * state. That state is the m_DataCenter cache, the media agents in m_MedProvider, the m_nStatus
 * login/lock state and the m_nCurMultiMonCnt viewer count. Login runs Req_LogIn, then DB_ACCESS,
 * then Res_LogIn. Lock runs Req_UILock and then Req_UIUnlock, whose answer lands in Res_UIUnlock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.IManager;
using CommonLib.Control;
using CommonMessageForms;
using CommonCustomControlLib;

namespace DllSystemMan
{
	public partial class SystemMan : BaseFormMan
	{
        /// <summary>
        /// Requires m_lstData[0] to be an EventLogTagObj, because it is cast unconditionally. Sends
        /// it with m_nParam in a SYS_INSTANT_PLAYER event to VIEWER_PLAYER only, and always returns
        /// 0.
        /// </summary>
        int Req_InstantPlayer(ref RequestObj ReqObj)
        {
            EventObj EvtObj = new EventObj(EVENT_TYPE.SYS_INSTANT_PLAYER , SUB_EVENT_TYPE.NONE);
            EvtObj.m_nParam = ReqObj.m_nParam;

            EventLogTagObj tag = (EventLogTagObj)ReqObj.m_lstData[0];
            EvtObj.m_lstData.Add(tag);

            OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.VIEWER_PLAYER });

            return 0;
        }


		/// <summary>
		/// The sub command only picks the sub event type: CAMERA_COPY_AND_PASTE for copy-and-paste,
		/// NONE otherwise. Unlike Req_InstantPlayer, the first data item is optional and is
		/// forwarded untyped.
		/// </summary>
		int Req_InstantViewer(ref RequestObj ReqObj)
		{
			EventObj EvtObj = null;
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.INSTANT_VIEWER_COPY_AND_PASTE)
            {
                EvtObj = new EventObj(EVENT_TYPE.SYS_INSTANT_VIEWER, SUB_EVENT_TYPE.CAMERA_COPY_AND_PASTE);
            }
            else
            {
                EvtObj = new EventObj(EVENT_TYPE.SYS_INSTANT_VIEWER, SUB_EVENT_TYPE.NONE);
            }

			EvtObj.m_nParam = ReqObj.m_nParam;
            if (ReqObj.m_lstData.Count > 0)
            {
                EvtObj.m_lstData.Add(ReqObj.m_lstData[0]);
            }

			OnEventEx(EvtObj, new List<MAN_TYPE>{MAN_TYPE.VIEWER_PLAYER});

			return 0;
		}

        int Req_ShowHealthCheck(ref RequestObj ReqObj)
        {
            EventObj EvtObj = new EventObj(EVENT_TYPE.SYS_HEALTH_CHECK, SUB_EVENT_TYPE.NONE);

            EvtObj.m_nParam = ReqObj.m_nParam;
            // Assigns the request's list object itself rather than copying its items, so the event
            // and the request share one list.
            EvtObj.m_lstData = ReqObj.m_lstData;

            OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.HEALTH_CHECK });

            return 0;
        }

        /// <summary>
        /// Carries neither m_nParam nor data; VIEWER_PLAYER only learns that sound actions should
        /// stop.
        /// </summary>
        int Req_SoundActionOff(ref RequestObj ReqObj)
        {
            EventObj EvtObj = new EventObj(EVENT_TYPE.SYS_SOUND_ACTION_OFF, SUB_EVENT_TYPE.NONE);

            OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.VIEWER_PLAYER });

            return 0;
        }

        int Req_AddOneTimeScheduleBackup(ref RequestObj ReqObj)
        {
            EventObj EvtObj = new EventObj(EVENT_TYPE.SYS_ONE_TIME_MIGRATION_BACKUP, SUB_EVENT_TYPE.NONE);

            EvtObj.m_nParam = ReqObj.m_nParam;
            // The same list object is shared with the event, as in Req_ShowHealthCheck.
            EvtObj.m_lstData = ReqObj.m_lstData;

            OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.SYSTEM_SETTING_CENTER });

            return 0;
        } 

		/// <summary>
		/// Forwards only m_nParam to VIEWER_PLAYER as a SYS_TIMER event.
		/// </summary>
		int Req_Timer(ref RequestObj ReqObj)
		{
            EventObj EvtObj = new EventObj(EVENT_TYPE.SYS_TIMER, SUB_EVENT_TYPE.NONE);
			EvtObj.m_nParam = ReqObj.m_nParam;
			OnEventEx(EvtObj, new List<MAN_TYPE>{MAN_TYPE.VIEWER_PLAYER});

			return 0;
		}

		/// <summary>
		/// ReqObj may be null. In that case the UI-start notice uses MAN_TYPE.NONE as its source
		/// and no response is sent. The cache is cleared and reloaded from the local DB first, so
		/// the language check compares against stored settings.
		/// </summary>
		int Req_ServiceStart(RequestObj ReqObj)
		{
            int nLang;
            m_DataCenter.Clear();
            LoadLocalDB();

            // Only a positive registry value counts as an override. Zero or a negative value
            // leaves the stored language untouched.
            nLang = CommUtil.GetRegIntValueEx("COMMON", "Language");

            // 언어설정이 변경된 경우!
            if ((nLang > 0) && (m_DataCenter.SysInfo.m_nLanguage != (LANGUAGE_TYPE)nLang))
            {
                m_DataCenter.SysInfo.m_nLanguage = (LANGUAGE_TYPE)nLang;
                // The new language is written back through DB_ACCESS under a fresh sequence ID, so
                // the stored setting matches the registry next time.
                RequestObj SetLanReqObj = new RequestObj(REQ_TYPE.DATA_PROVIDER, SUB_REQ_TYPE.SYS_SET_LANGUAGE);

                SetLanReqObj.m_nSeqID = GetNextSeqID();
                SetLanReqObj.m_lstData.Add(m_DataCenter.SysInfo);    
                RequestEx(ref SetLanReqObj, MAN_TYPE.DB_ACCESS);
            }

			// SYS_UI_START carries the possibly updated SysInfo, so listeners start with the
			// chosen language.
			RequestObj ReqSend = new RequestObj(REQ_TYPE.SYS_UI_START);
            ReqSend.m_lstData.Add(m_DataCenter.SysInfo);

            NotifyRequestWithoutOwner(ReqSend, ReqObj != null?ReqObj.PeekLastManType():MAN_TYPE.NONE, MAN_TYPE.SYSTEM_MAN);

            if (ReqObj != null)
            {
			    OnResponse(ReqObj);
            }

			return 0;
		}

		/// <summary>
		/// Drops cached data and every media agent before announcing SYS_UI_STOP. When there is a
		/// caller, the result of OnResponse is returned; otherwise 0.
		/// </summary>
		int Req_ServiceStop(RequestObj ReqObj)
		{
            m_DataCenter.Clear();
            m_MedProvider.DeleteMediaAgentAll();
			RequestObj ReqSend = new RequestObj(REQ_TYPE.SYS_UI_STOP);
            NotifyRequestWithoutOwner(ReqSend, ReqObj != null ? ReqObj.PeekLastManType() : MAN_TYPE.NONE, MAN_TYPE.NONE);

            if (ReqObj == null)
            {
                return 0;
            }
            return OnResponse(ReqObj);
        }

        int Req_SetLastEnvironment(RequestObj ReqObj)
        {
            // ReqObj is a by-value parameter, so any object RequestEx puts in its place stays
            // local and the caller keeps its original reference.
            return RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);
        }


        int Req_GetLastEnvironment(ref RequestObj ReqObj)
        {            
            // Passed by ref, so a request object that RequestEx replaces reaches the caller.
            return RequestEx(ref ReqObj,MAN_TYPE.DB_ACCESS);           
        }

        int Res_GetLastEnvironment(RequestObj ResObj)
        {
            // Only when keep-last-environment is enabled is a multi-monitor count derived.
            // Otherwise the answer goes on unchanged.
            if (m_DataCenter.SysInfo != null && m_DataCenter.SysInfo.m_bKeepLastEnvironment == true && ResObj.m_lstData != null)
            {
                int nCount = ResObj.m_lstData.Count-1;

                // m_nParam is overwritten with the number of free viewer slots before the response
                // goes on. Example: with a limit of 4, one open viewer and five data items, nCount
                // is 4 and m_nParam is 3, so m_nCurMultiMonCnt becomes 3.
                ResObj.m_nParam = DEF_VALUE.MAX_SHOW_VIEWER_CNT - GetViewManCount();
                m_nCurMultiMonCnt = (uint)((nCount < ResObj.m_nParam) ? nCount:ResObj.m_nParam);
            }

            return OnResponseEx(ResObj);
        }

         

		/// <summary>
		/// A second login while already logged in is answered at once with MAN_ALREADY_LOGGED. When
		/// no viewer-type manager is open, all media agents are deleted before the request goes to
		/// DB_ACCESS. The answer is handled in Res_LogIn.
		/// </summary>
		int Req_LogIn(RequestObj ReqObj)
		{
			if(m_nStatus == SERVICE_STATUS.LOG_IN)
			{
				ReqObj.m_nResCode = RES_CODE.MAN_ALREADY_LOGGED;
				return OnResponse(ReqObj);
			}

            if (GetViewManCount() == 0)
            {
                m_MedProvider.DeleteMediaAgentAll();
            }

            return RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);
		}

		int Res_LogIn(RequestObj ResObj)
        {
            // On failure, the INTEGRATION_VIEWER, VMS_VIEWER, E2E_VIEWER and E2E_SEM_VIEWER models
            // receive the error response. Every other model calls Fire_Close instead. The result
            // code is returned as an int.
            if (ResObj.m_nResCode != RES_CODE.OK)
            {
                 MODEL_TYPE nModel = CommUtil.GetModelType();
                 if (nModel == MODEL_TYPE.INTEGRATION_VIEWER || nModel == MODEL_TYPE.VMS_VIEWER
                      || nModel == MODEL_TYPE.E2E_VIEWER || nModel == MODEL_TYPE.E2E_SEM_VIEWER)
                 {
                     OnResponseEx(ResObj);
                 }
                 else
                 {
                     Fire_Close();
                 }
                return (int)ResObj.m_nResCode;
            }

			// Status and start manager type are set before the data is scanned. m_nParam of a
			// successful answer holds the MAN_TYPE to start with.
			m_nStatus = SERVICE_STATUS.LOG_IN;
            m_nStartManType = (MAN_TYPE)ResObj.m_nParam;

            // Type checks use exact GetType equality, so a subclass of User or UserGroup would not
            // set the UUIDs. It would still be added as a config if it derives from BaseConfig.
            foreach (BaseObj Obj in ResObj.m_lstData)
            {                 
				//로그인 성공 후 라이센스 체크 창을 열어준다. 자신을 위한 것.
				if (Obj.GetType() == typeof(LogInInfo))
				{
					if (CommUtil.GetModelType() == MODEL_TYPE.VIEWER ||CommUtil.GetModelType() == MODEL_TYPE.INTEGRATION_VIEWER)
					{
						LogInInfo info = Obj as LogInInfo;
						// A license feature ID of 0 raises a modal license warning. This happens
						// only on the VIEWER and INTEGRATION_VIEWER models.
						if (info != null && info.m_nLicenseFeatureID == 0)
						{
							LicenseMessageBoxEx(Language.GetInstance().GetText("IDS_CMS_WARNING"), Language.GetInstance().GetText("IDS_CMS_LICENSE_STATUS_FAIL"));
						}
					}
				}
				else
				{
					BaseConfig ChannelObj = Obj as BaseConfig;
					if (ChannelObj != null)
					{
						if (ChannelObj.GetType() == typeof(User))
						{
							m_DataCenter.UserUuid = ChannelObj.Uuid;
						}
						else if (ChannelObj.GetType() == typeof(UserGroup))
						{
							m_DataCenter.UserGroupUuid = ChannelObj.Uuid;
						}
						m_DataCenter.AddConfig(ref ChannelObj);
					}
				}
			}
            // For INTEGRATION_VIEWER a successful login is not answered here, while the failure
            // path above does answer it.
            if (CommUtil.GetModelType() != MODEL_TYPE.INTEGRATION_VIEWER)
            {
                OnResponseEx(ResObj);
            }

            // The UserGroup objects from the answer are sent again to POMS as tree elements. The
            // request is still sent when there are none.
            RequestObj ReqGrpCfg = new RequestObj(REQ_TYPE.UI_LOGIN, SUB_REQ_TYPE.SYS_TREE_ADD_ELEM);
            foreach (BaseObj Obj in ResObj.m_lstData)
            {
                if (Obj.GetType() == typeof(UserGroup))
                {
                    ReqGrpCfg.m_lstData.Add(Obj);
                }
            }
            ReqGrpCfg.m_nSeqID = CommUtil.GetNextSeqID();
            RequestEx(ref ReqGrpCfg, MAN_TYPE.POMS);

            // VMS_VIEWER skips loading the event table, and the return value of Req_GetEventTable
            // is ignored.
            if (CommUtil.GetModelType() != MODEL_TYPE.VMS_VIEWER)
            {   
                Req_GetEventTable();
            }

            RequestObj ReqSreCheckinState = new RequestObj(REQ_TYPE.SERVER_NEW_MONITORING, SUB_REQ_TYPE.SERVER_MONITORING_CHECKINSTATE);
            ReqSreCheckinState.m_nSeqID = GetNextSeqID();
            RequestEx(ref ReqSreCheckinState, MAN_TYPE.DB_ACCESS);
            return 0;
        }

		/// <summary>
		/// Called off the UI thread, it re-runs itself through Invoke, because it shows dialogs and
		/// closes forms. In that path it returns 0 whatever the inner call did.
		/// </summary>
		int Req_LogOut(RequestObj ReqObj)
		{

            if (this.InvokeRequired)
            {
                del_Req_LogOut del = new del_Req_LogOut(Req_LogOut);
                this.Invoke(del, new object[] { ReqObj });
            }
            else
            {
                RequestObj ReqLogout = new RequestObj(REQ_TYPE.UI_LOGOUT);
                // POMS is told about the logout before any dialog is shown or the database is
                // involved.
                RequestEx(ref ReqLogout, MAN_TYPE.POMS);

                 // m_nParam holds a RESTORE_REASON. Either restore message can appear alongside
                 // the result-code warnings below, and each dialog blocks until closed.
                 if (ReqObj.m_nParam == (int)RESTORE_REASON.BACKUP_RESTORE)
                {
                    MessageBoxEx(Language.GetInstance().GetText("IDS_CMS_RESTORE"),Language.GetInstance().GetText("IDS_CMS_MSG_SUCCEED_RESTART2"));
                }
                else if (ReqObj.m_nParam == (int)RESTORE_REASON.BACKUP_RESTORE_TO_DEFAULT)
                {
                    MessageBoxEx(Language.GetInstance().GetText("IDS_CMS_RESTORE_THE_DEFAULT"), Language.GetInstance().GetText("IDS_CMS_MSG_SUCCEED_RESTART2"));
                }

                if (ReqObj.m_nResCode == RES_CODE.DB_BACKUP_COMPANY_NOT_MACHED)
                {
                    MessageBoxEx(Language.GetInstance().GetText("IDS_CMS_WARNING"), Language.GetInstance().GetText("IDS_CMS_LOGIN_AGAIN"));
                }

                if (ReqObj.m_nResCode == RES_CODE.LICENSE_DIFFERENT)
                {
                    MessageBoxEx(Language.GetInstance().GetText("IDS_CMS_WARNING"), Language.GetInstance().GetText("IDS_CMS_LICENSE_CHANGE"));
                }

                // The status becomes LOG_OUT before the logout reaches DB_ACCESS, so a Req_LogIn
                // made afterwards is not rejected as already logged in.
                m_nStatus = SERVICE_STATUS.LOG_OUT;

                RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);

                // Only the VIEWER model sends UI_CLOSE, to the six listed managers.
                if (CommUtil.GetModelType() == MODEL_TYPE.VIEWER)
                {
                    EventObj CloseEvt = new EventObj(EVENT_TYPE.UI_CLOSE);
                    OnEventEx(CloseEvt, new List<MAN_TYPE> { MAN_TYPE.VIEWER_PLAYER, MAN_TYPE.MULTI_VIEWER, MAN_TYPE.VIEWER, MAN_TYPE.SYSTEM_MANAGEMENT, MAN_TYPE.HEALTH_CHECK, MAN_TYPE.SYSTEM_SETTING_CENTER });
                }
                OnResponse(ReqObj);
                // Viewer, search, export, map and health-check forms are closed and their input
                // sinks removed. The docking main window also has its panel disposed and the field
                // nulled.
                List<IManInputSink> inputList = GetInputSinkList();
                foreach (IManInputSink Sink in inputList)
                {
                        BaseFormMan InputMan = Sink.DestMan as BaseFormMan;
                        if (InputMan != null)
                        {
                            switch (InputMan.ManType)
                            {
                                case MAN_TYPE.MULTI_VIEWER:
                                case MAN_TYPE.PLAYBACK_VIEWER:
                                case MAN_TYPE.VIEWER:
                                case MAN_TYPE.VIDEO_EXPORT:
                                case MAN_TYPE.VWM_EXPORT_WEBM:
                                case MAN_TYPE.SEARCH_MAN:
                                case MAN_TYPE.CALBEVEL_SEARCH_MAN:
                                case MAN_TYPE.ADDIN_MAP:
                                case MAN_TYPE.HEALTH_CHECK:
                                    {
                                        InputMan.Close();
                                        DeleteInputSink(InputMan.ManType);
                                    }
                                    break;
                                case MAN_TYPE.DOCKING_MAIN_WINDOW:
                                    {
                                        InputMan.Close();
                                        m_DockingMainWindowPanel.Dispose();
                                        m_DockingMainWindowPanel = null;
                                        DeleteInputSink(InputMan.ManType);
                                    }
                                    break;
                                default: break;
                            }
                        }
                }

                // The cache is reset to local-DB contents and the multi-monitor count to zero, so
                // the next login starts without stale configs.
                m_DataCenter.Clear();
                LoadLocalDB();
                m_nCurMultiMonCnt = 0;

                RequestObj ReqGrpCfg = new RequestObj(REQ_TYPE.UI_LOGOUT);
                NotifyRequestWithoutOwner(ReqGrpCfg, ReqObj.PeekLastManType(),MAN_TYPE.DB_ACCESS);

                // The VIEWER model starts a new login right away through Req_LogIn. Its request
                // has no owner chain, so any already-logged answer has no prior manager.
                if (CommUtil.GetModelType() == MODEL_TYPE.VIEWER)
                {
                    RequestObj ReqLogin = new RequestObj(REQ_TYPE.UI_LOGIN);
                    this.Req_LogIn(ReqLogin);
                }
            }
            return 0;       
		}
        /// <summary>
        /// Reads the answer from the same request object as soon as RequestEx returns. A nonzero
        /// RequestEx code is passed back. An empty list, or a first item that is not exactly an
        /// EventTable, gives ERR_EVENT_TABLE.
        /// </summary>
        int Req_GetEventTable()
        {

            RequestObj ReqEvtTable = new RequestObj(REQ_TYPE.EVENT_TABLE, SUB_REQ_TYPE.EVENT_GET_TABLE);
            int nRet = 0;
            nRet=RequestEx(ref ReqEvtTable,MAN_TYPE.DB_ACCESS);
            
            if(nRet!=0)
            {
                return nRet;
            }
            if (ReqEvtTable.m_lstData.Count <= 0 || ReqEvtTable.m_lstData[0].GetType() != typeof(EventTable))
            {
                return (int)RES_CODE.ERR_EVENT_TABLE;
            }
            foreach (EventInfo item in ((EventTable)ReqEvtTable.m_lstData[0]).GetList())
            {
                // Unknown log types are added with the default-description flag false. Known ones
                // are updated.
                if (m_DataCenter.EvtTable.Get(item.m_nLogType) == null)
                {
                    m_DataCenter.EvtTable.Add(item.m_nLogType, item.m_nUnitType, item.m_nUseType, item.m_nPriority,
                        item.m_Color, item.m_strName, item.m_strDescription, false, item.m_strExtKey, item.m_bEventAction, item.m_bExternal, item.m_bDisplay);
                }
                else
                {
                    // Example: a stored description of "" sets the flag to true, and
                    // GetDefaultEventDescription supplies the text. Any non-empty text is kept as
                    // is.
                    item.m_bDefaultDescription = item.m_strDescription.Length > 0 ? false : true;

                    m_DataCenter.EvtTable.Update(item.m_nLogType, item.m_nUseType, item.m_nPriority, item.m_Color, item.m_strName,
                                                    item.m_bDefaultDescription ? m_DataCenter.EvtTable.GetDefaultEventDescription(item.m_nLogType) : item.m_strDescription,
                                                    item.m_bDefaultDescription, item.m_strExtKey);

                 }
            }
            // Runs after all adds and updates, so every entry is refreshed for the current
            // language.
            m_DataCenter.EvtTable.RefreshLanguage();
            return nRet;
        }

		
		/// <summary>
		/// Announces the lock and answers the caller before the status changes. m_nParam 0 means
		/// unlock at once: the status becomes UNLOCK and Req_UIUnlock is called with the same sub
		/// command. Any other value leaves the status LOCK.
		/// </summary>
		int Req_UILock(RequestObj ReqObj)
		{
			EventObj evt = new EventObj(EVENT_TYPE.SYS_UI_LOCK);

            NotifyEventWithoutOwner(evt, ReqObj.PeekLastManType(), MAN_TYPE.NONE);

			OnResponse(ReqObj);
			if(ReqObj.m_nParam == 0 )
			{
				m_nStatus = SERVICE_STATUS.UNLOCK;
                RequestObj ReqSend = new RequestObj(REQ_TYPE.SYS_UI_UNLOCK);
                ReqSend.m_nSubCommand = ReqObj.m_nSubCommand;
				Req_UIUnlock(ReqSend);
			}
			else
			{
				m_nStatus = SERVICE_STATUS.LOCK;
			}
			

			
			return 0;
		}

		int Req_UIUnlock(RequestObj ReqObj)
		{
            // Off the UI thread, the request goes out with screen ID 0 and no screen lookup.
            if (this.InvokeRequired)
            {
                ReqObj.m_nScreenID = 0;
                int nInvokeRet = RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);
                ReqObj.m_nScreenID = 0;
                return nInvokeRet;
            }

		    uint nScreenIndex = 0;

            IManInputSink tempInput = null;
            BaseFormMan tempForm = null;

            // Checks multi viewer, playback viewer, viewer and then the two search managers, and
            // takes the first whose sink exists. Without one, this form decides the screen.
            if ((tempInput = GetInputSink(MAN_TYPE.MULTI_VIEWER)) != null || 
                (tempInput = GetInputSink(MAN_TYPE.PLAYBACK_VIEWER)) != null ||
                (tempInput = GetInputSink(MAN_TYPE.VIEWER)) !=null ||
                (tempInput = GetInputSink(MAN_TYPE.SEARCH_MAN)) !=null ||
                (tempInput = GetInputSink(MAN_TYPE.CALBEVEL_SEARCH_MAN)) != null)
            {
                tempForm = tempInput.DestMan as BaseFormMan;
            }


            Screen currentScreen = Screen.FromControl((tempForm != null ? tempForm : this));

            // The screen index is 1-based and matched on left X. Example: screens at X 0, 1920 and
            // 3840 with the form on the second screen give 2. With no match, the index equals the
            // number of screens.
            foreach (var item in Screen.AllScreens)
            {
                nScreenIndex++;
                if (item.Bounds.X == currentScreen.Bounds.X)
                    break;
            }
            
            ReqObj.m_nScreenID = nScreenIndex;

            int nRet = RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);
            // Reset after the call, so a reused request object does not carry the screen ID on.
            ReqObj.m_nScreenID = 0;
            return nRet;

        }

		/// <summary>
		/// The caller is answered before the status turns LOCK and the lock event is broadcast.
		/// </summary>
		int Res_UIlock(RequestObj ResObj)
		{
			OnResponseEx(ResObj);
			m_nStatus = SERVICE_STATUS.LOCK;
			
			EventObj evt = new EventObj(EVENT_TYPE.SYS_UI_LOCK);

            NotifyEventWithoutOwner(evt, ResObj.PeekLastManType(), MAN_TYPE.NONE);
			return 0;

		}

		int Res_UIUnlock(RequestObj ResObj)
		{
            // An UNAUTHORIZED_PC answer forces a logout with a fresh UI_LOGOUT request, and the
            // caller gets no unlock response.
            if (ResObj.m_nResCode == RES_CODE.UNAUTHORIZED_PC)
            {
                RequestObj Obj = new RequestObj();
                Obj.m_nCommand = REQ_TYPE.UI_LOGOUT;
                Req_LogOut(Obj);
            }
            else
            {
                OnResponseEx(ResObj);
                // Any other result code counts as unlocked: the status returns to LOG_IN and
                // SYS_UI_UNLOCK is broadcast.
                m_nStatus = SERVICE_STATUS.LOG_IN;

                EventObj evt = new EventObj(EVENT_TYPE.SYS_UI_UNLOCK);

                NotifyEventWithoutOwner(evt, ResObj.PeekLastManType(), MAN_TYPE.NONE);
            }

			return 0;
		}
 
		int Req_MultiMonitor(RequestObj ReqObj)
		{
			// Only the add sub commands touch m_nCurMultiMonCnt. The result goes to
			// SYSTEM_MANAGEMENT as a MULTIMON event, not as a response to the caller.
			if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MULTIMONITOR_ADDVIEWER || 
				ReqObj.m_nSubCommand == SUB_REQ_TYPE.MULTIMONITOR_ADDCLIP)
			{
				uint nOldMultiMonCnt = m_nCurMultiMonCnt;

                EventObj EvtObj = new EventObj(EVENT_TYPE.MULTIMON , SUB_EVENT_TYPE.NONE);
				EvtObj.m_nParam = ReqObj.m_nParam;

                // The requesting screen ID travels in m_nParam2, so the receiver knows where the
                // viewer was asked for.
                EvtObj.m_nParam2 = (int)ReqObj.m_nScreenID;

				if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MULTIMONITOR_ADDVIEWER)
                {
                    EvtObj.m_nSubCommand = SUB_EVENT_TYPE.MULTIMONITOR_VIEWER; 
                }
                else 
                {
                    EvtObj.m_nSubCommand = SUB_EVENT_TYPE.MULTIMONITOR_CLIP;
                }

                 //ADDVIEWER -1 , DELETEVIEWER - 0, ADDVIEWEREX- n, ADDCLIP - -1, DELETECLIP -0, ADDCLIPEX n
			    if (ReqObj.m_nParam < 0)
			    {
				    // A single add raises the counter by one.
				    // CheckViewerCnt then checks it and restores the old count on rejection.
				    m_nCurMultiMonCnt++;
				    ReqObj.m_nResCode = RES_CODE.OK;
			    }
			    else if (ReqObj.m_nParam == 0)
			    {
                    // Zero resets the count, and CheckViewerCnt(0) passes unless the open viewers
                    // already exceed the limit.
                    m_nCurMultiMonCnt = 0; 
                    EvtObj.m_nResCode = RES_CODE.OK;
			    }
			    else
			    {
				    // A positive value sets the count outright instead of adding to it.
				    m_nCurMultiMonCnt = (uint)ReqObj.m_nParam;
			    }

				if (!CheckViewerCnt(m_nCurMultiMonCnt))
				{
					// The free-slot count only decides whether VWRMGM_VIEWER_LIMIT is set.
					// m_nParam is then replaced by the old count, which the receiver gets back.
					EvtObj.m_nParam = DEF_VALUE.MAX_SHOW_VIEWER_CNT - GetViewManCount();
					if (EvtObj.m_nParam == 0)
					{
						EvtObj.m_nResCode = RES_CODE.VWRMGM_VIEWER_LIMIT;
					}
					m_nCurMultiMonCnt = nOldMultiMonCnt;
                    EvtObj.m_nParam = (int)nOldMultiMonCnt;
                    OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.SYSTEM_MANAGEMENT});
					return 0;
				}
                ReqObj.m_nResCode = RES_CODE.OK;

                OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.SYSTEM_MANAGEMENT });
			}
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MULTIMONITOR_PLAYBACK)
            {
                EventObj EvtObj = new EventObj(EVENT_TYPE.MULTIMON, SUB_EVENT_TYPE.MULTIMONITOR_PLAYBACK);
                // The three playback sub commands each require a first data item and forward it
                // unchanged. PLAYBACK_DELETE becomes FINDEND and goes only to MULTI_VIEWER.
                EvtObj.m_lstData.Add(ReqObj.m_lstData[0]);

                OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MULTI_VIEWER, MAN_TYPE.SEARCH_MAN });
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MULTIMONITOR_PLAYBACK_DELETE)
            {
                EventObj EvtObj = new EventObj(EVENT_TYPE.MULTIMON, SUB_EVENT_TYPE.MULTIMONITOR_PLAYBACK_FINDEND);
                EvtObj.m_lstData.Add(ReqObj.m_lstData[0]);

                OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MULTI_VIEWER});
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MULTIMONITOR_PLAYBACK_START)
            {
                EventObj EvtObj = new EventObj(EVENT_TYPE.MULTIMON, SUB_EVENT_TYPE.MULTIMONITOR_PLAYBACK_START);
                EvtObj.m_lstData.Add(ReqObj.m_lstData[0]);

                OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MULTI_VIEWER, MAN_TYPE.SEARCH_MAN });
            }

			return 0;
		}

		/// <summary>
		/// Requires m_lstData[0] to be a VmgCameraItem. Its playback media ID is replaced by the
		/// matching agent's ID before the request goes to PLAYBACK. With no matching agent it
		/// returns 0 without forwarding.
		/// </summary>
		int Req_VmgPlaybackCamera(ref RequestObj ReqObj)
		{
			VmgCameraItem Item = (VmgCameraItem)ReqObj.m_lstData[0];

			uint MID = Item.m_CameraItem.m_nPlaybackMediaID;
			MediaAgent Agent = null;
			if ((Agent = m_MedProvider.GetMediaAgentWithMediaID(MID)) == null)
			{
				return 0;
			}

			Item.m_CameraItem.m_nPlaybackMediaID = Agent.m_nAgentMID;

			return RequestEx(ref ReqObj,MAN_TYPE.PLAYBACK); 
		}

		/// <summary>
		/// Returns true when CommUtil.CheckMemory(false) passes. Otherwise it shows the memory-full
		/// warning, once per key through SingletoneDialog, on the requesting manager's screen and
		/// returns false. The literal "\n" in the resource text becomes a real line break.
		/// </summary>
		bool CheckMemory(RequestObj ReqObj)
		{
			if (CommUtil.CheckMemory(false))
			{
				return true;
			}

			IManInputSink inputSink = GetInputSink(ReqObj.PeekLastManType());
			BaseFormMan inputMan;
			if ((inputMan = inputSink.DestMan as BaseFormMan) != null)
			{
                Screen currentScreen = Screen.FromControl(inputMan);
                OneBtnForm	dlg = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"),MSG_IMAGE_TYPE.WARNING,currentScreen); 
				dlg.MessageText			= Language.GetInstance().GetText("IDS_CMS_SYSTEM_MEMORY_FULL_WARNING").Replace("\\n","\n");
				SingletoneDialog.Instance.Show(ref dlg, "ERR_SYSTEM_MEMORY_FULL");
			}             

			return false;
		}

		/// <summary>
		/// Marshals to the UI thread through Invoke and shows a modal warning on this form's
		/// screen, so the caller blocks until it is closed.
		/// </summary>
		void MessageBoxEx(string strTitle, string strMessage)
		{
			if (this.InvokeRequired)
			{
				del_MessageBoxEx del = new del_MessageBoxEx(MessageBoxEx);
				this.Invoke(del, new object[] { strTitle, strMessage });
			}
			else
			{
                Screen s = Screen.FromControl(this);
                new OneBtnForm(strTitle, MSG_IMAGE_TYPE.WARNING, s) { MessageText = strMessage }.ShowDialog();
			}
		}
		/// <summary>
		/// Like MessageBoxEx, but it shows a LicenseWarningForm, marshalled the same way and modal
		/// on this form's screen.
		/// </summary>
		void LicenseMessageBoxEx(string strTitle, string strMessage)
		{
			if (this.InvokeRequired)
			{
				del_LicenseMessageBoxEx del = new del_LicenseMessageBoxEx(LicenseMessageBoxEx);
				this.Invoke(del, new object[] { strTitle, strMessage });
			}
			else
			{
                Screen s = Screen.FromControl(this);
				new LicenseWarningForm(strTitle, MSG_IMAGE_TYPE.WARNING, s, 0).ShowDialog();
			}
		}


        /// <summary>
        /// Each of the six manager types that has a registered input sink adds one, so the result
        /// runs from 0 to 6. HEALTH_CHECK and ADDIN_MAP are not counted.
        /// </summary>
        int GetViewManCount()
        {
            int nCount = 0;

            if (GetInputSink(MAN_TYPE.MULTI_VIEWER) != null)
            {
                nCount++;
            }
            if (GetInputSink(MAN_TYPE.VIEWER) != null)
            {
                nCount++;
            }
            if (GetInputSink(MAN_TYPE.PLAYBACK_VIEWER) != null)
            {
                nCount++;
            }
            if (GetInputSink(MAN_TYPE.SEARCH_MAN) != null)
            {
                nCount++;
            }
            if (GetInputSink(MAN_TYPE.CALBEVEL_SEARCH_MAN) != null)
            {
                nCount++;
            }
            if (GetInputSink(MAN_TYPE.VWM_EXPORT_WEBM) != null)
            {
                nCount++;
            }
            return nCount;
        }
		/// <summary>
		/// Example: with a limit of 4 and one open viewer, a count of 3 passes and 4 shows the
		/// limit warning and fails. The warning is modal, so the caller waits for it.
		/// </summary>
		private bool CheckViewerCnt(uint nNewViewerCnt)
		{
			if ((GetViewManCount() + nNewViewerCnt) > DEF_VALUE.MAX_SHOW_VIEWER_CNT)
			{
				MessageBoxEx(
					Language.GetInstance().GetText("IDS_CMS_WARNING"),
					Language.GetInstance().GetText("IDS_CMS_VIEWER_LIMIT_MSG").Replace("\\n", "\n")
					);
				return false;
			}
			return true;
		}

	}
}
