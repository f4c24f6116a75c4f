/*
 * Sits between the configuration UI, reached through IMessengerService, and the back-end managers.
 * Construction reads the language, creates SystemMan, DataMan, MediaMan and TSMan, wires their
 * inputs, starts them and starts the backup sender. UI requests enter through the RequestCall
 * overloads and reach Request. Request answers some from the Repository or ScheduleBackup,
 * rewrites some into REQ_MS media-server commands, and forwards the rest with RequestEx on the
 * CONN input. Replies and events come back through OnResponse and OnEvent, which queue them onto
 * the dispatcher captured at construction. Response and Event then update the Repository, and on
 * GET ALL the DataCenter, before notifying the messenger.
 */
namespace ConfigurationManager.Business
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Threading;
	using CommonLib;
	using CommonLib.Channels;
	using CommonLib.Channels.Entities;
	using CommonLib.Control;
	using CommonLib.IManager;
	using ConfigurationManager.Infrastructure;
	using ConfigurationManager.Infrastructure.Localization;
	using ConfigurationManager.Interface;
	using DllDataMan;
	using DllMediaMan;
	using DllSystemMan;
	using LogLib;
	using Microsoft.Win32;
	using XmlLib;
	using TSMan = DllTSMan.TSMan;

	/// <summary>
	/// A BaseMan whose own message input is named CONN. Its results reach the UI only through
	/// m_Messenger. AcceptInput returns -1 unconditionally, so no other manager can attach an input
	/// here, and every request this class forwards goes out through RequestEx on the CONN link.
	/// </summary>
	public class ConfigurationMan : BaseMan, IConfigurationMan
	{
		/// <summary>
		/// Local cache of units, configurations, entities and per-media-server object lists.
		/// Responses and events write it, and a GET ALL reply clears and refills it. The public
		/// getters, duplicate checks and media-server lookups read it, so their answers are only as
		/// fresh as the last reply or event handled on the dispatcher.
		/// </summary>
		protected Repository m_Repository;
		/// <summary>
		/// The only route to the UI: every locally answered request, reply and event is delivered
		/// through one of its methods. StartService registers the "SetLoginInfo" handler on its
		/// Messenger, and Initialize calls it, so it must be assigned before Initialize runs.
		/// </summary>
		protected IMessengerService m_Messenger;

		/// <summary>
		/// The four back-end managers are created and wired in StartService. Release stops,
		/// releases and nulls them only when bAppOnOff is true, so Restart(false) keeps using the
		/// same instances.
		/// </summary>
		private SystemMan m_SysMan = null;
		private DataMan m_DataMan = null;
		private MediaMan m_MedMan = null;
		private TSMan m_TSMan = null;

		/// <summary>
		/// The process-wide DataCenter singleton. A GET ALL reply rebuilds its channels, configs,
		/// site tables and layout tables, and GET ALL takes its entity list from here rather than
		/// from the reply. PTZ_EVENT_TABLE requests are answered from its event table.
		/// </summary>
		private DataCenter m_DataCenter = DataCenter.GetInstance();
		/// <summary>
		/// Rebuilt on every GET/SYSTEM_INFO request from the database path read from the registry,
		/// so the login info it returns reflects the file as it is at that moment.
		/// </summary>
		private XMLManager m_LocalDBManager = null;
		/// <summary>
		/// Created lazily by StartService or Restart(false), with OnResponse as its callback, and
		/// set to null by Release. StopService, Release and every BACKUP branch of Request
		/// dereference it, so they need a service start after the last Release.
		/// </summary>
		private ScheduleBackup m_ScheduleBackup = null;

		/// <summary>
		/// The dispatcher of the constructing thread. Replies, events and the deferred logout
		/// dialogs are queued onto it, so Response and Event run one at a time on that thread, and
		/// only while that thread pumps its dispatcher loop.
		/// </summary>
		private Dispatcher m_mainThreadDispatcher = null;
		/// <summary>
		/// Set by the LOGIN event and stays null until one arrives. The UPDATE/USER reply compares
		/// the edited user's Uuid with it to decide whether this client must log out.
		/// </summary>
		private User m_LoginUser = null;
		private UserGroup m_LoginUserGroup = null;

		/// <summary>
		/// True while a software upgrade is in progress. RequestCall sets it for UPGRADE_DEVICE and
		/// for REQ_MS/MEDIASERVER_SW_INFO. An UPGRADE_DEVICE reply or an MS_UPGRADE media-server
		/// reply clears it when its code is anything other than UPGRADE_IMAGE_COMPLETED. The
		/// UNAUTHORIZED system-error event reads it to choose its logout message.
		/// </summary>
		private bool m_bSWUpgading = false;

		/// <summary>
		/// Construction brings the manager fully up, and the order of steps matters. Initialize
		/// sends the language through m_Messenger, so the messenger is assigned first. StartService
		/// uses the repository and the dispatcher, so both are set before it runs.
		/// </summary>
		public ConfigurationMan(IMessengerService messenger)
		{
			m_nManType = MAN_TYPE.CON;
			CommUtil.SetModelType(MODEL_TYPE.COMMON);

			m_Repository = new Repository();
			m_Messenger = messenger;
			// Captured here, so whichever thread constructs this object becomes the thread on
			// which every later reply and event is handled.
			m_mainThreadDispatcher = Dispatcher.CurrentDispatcher;
			// Sets only this thread's culture. Formatting without an explicit provider on this
			// thread then follows invariant rules, including the request and response log lines
			// and all work the dispatcher later runs here.
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			this.Initialize();
			this.StartService();
		}
		~ConfigurationMan()
		{
		}

		/// <summary>
		/// A second entry point that does exactly what Release does.
		/// </summary>
		public void Exit(bool bAppOnOff)
		{
			Release(bAppOnOff);
		}
		/// <summary>
		/// Teardown runs in a fixed order. This manager's own message thread and backup sender stop
		/// first, so no new work is queued here. When bAppOnOff is true, all four back-end managers
		/// are stopped before any is released. Last, the cached objects are dropped and the backup
		/// sender is discarded.
		/// </summary>
		public void Release(bool bAppOnOff)
		{
			StopService();

			if (bAppOnOff)
			{
				// Every StopService call comes before the first Release call, so all four managers
				// have stopped before any of them is released.
				if (m_SysMan != null)
					m_SysMan.StopService();

				if (m_DataMan != null)
					m_DataMan.StopService();

				if (m_MedMan != null)
					m_MedMan.StopService();

				if (m_TSMan != null)
					m_TSMan.StopService();

				if (m_SysMan != null)
					m_SysMan.Release();

				if (m_MedMan != null)
					m_MedMan.Release();

				if (m_DataMan != null)
					m_DataMan.Release();

				if (m_TSMan != null)
					m_TSMan.Release();

				// Nulling these lets Restart(true) build a fresh set in StartService, and the null
				// checks above make a repeated Release(true) skip them.
				m_SysMan = null;
				m_DataMan = null;
				m_MedMan = null;
				m_TSMan = null;
			}

			// The cache is cleared whether or not the managers were kept. The next GET ALL reply
			// refills it, and ShowViewer requests that GET ALL after a LOGIN event.
			m_Repository.ClearAllObjects();

			// Dropping the reference makes the next StartService or Restart(false) create a new
			// ScheduleBackup rather than restart this one.
			m_ScheduleBackup.StopSendThread();
			m_ScheduleBackup = null;
		}

		/// <summary>
		/// Reads the stored language number and applies it to both the translation layer and the UI
		/// messenger. A stored 0 is replaced by 1, so 0 becomes LANGUAGE_TYPE 1, while 3 is cast
		/// and used as it is. The cast has no range check.
		/// </summary>
		private void Initialize()
		{
			int nLanguage = 0;
			nLanguage = CommUtil.GetRegIntValueEx("COMMON", "Language");
			if (nLanguage == 0) nLanguage = 1;

			TranslationManager.Instance.CurrentLanguage = ((LANGUAGE_TYPE)(nLanguage));
			this.m_Messenger.ChangeLanguage(((LANGUAGE_TYPE)(nLanguage)));
		}

		public void Restart(bool bAppOnOff)
		{
			// Set again as the constructor sets them, so both restart paths begin with the same
			// manager type and model type.
			m_nManType = MAN_TYPE.CON;
			CommUtil.SetModelType(MODEL_TYPE.COMMON);

			// With bAppOnOff true, the managers were released and nulled, so StartService must
			// build and wire a new set. With false, the managers kept running. Only this manager's
			// message thread and a backup sender are started, without re-adding the CONN input or
			// re-registering the SetLoginInfo handler.
			if (bAppOnOff)
			{
				this.StartService();
			}
			else
			{
				StartMsgThread();

				if (m_ScheduleBackup == null)
					m_ScheduleBackup = new ScheduleBackup(new SBCommonLib.DeleResponse(OnResponse));
				m_ScheduleBackup.StartSendThread();

				m_nStatus = SERVICE_STATUS.START;
			}
		}
		/// <summary>
		/// Builds the manager graph and returns 0 in every case. The CONN input registered first is
		/// the link this manager forwards requests on. Each manager accepts its inputs before any
		/// manager starts: SystemMan receives the CONN input, and hands its own MED, DAT and TSM
		/// inputs to MediaMan, DataMan and TSMan.
		/// </summary>
		public override int StartService()
		{
			AddInput(new IConfigInput(this, MAN_TYPE.CONN));

			StartMsgThread();

			m_SysMan = new SystemMan();
			m_DataMan = new DataMan();
			m_MedMan = new MediaMan();
			m_TSMan = new TSMan();

			// An existing backup sender is reused, and only Release sets it to null.
			if (m_ScheduleBackup == null)
				m_ScheduleBackup = new ScheduleBackup(new SBCommonLib.DeleResponse(OnResponse));
			m_ScheduleBackup.StartSendThread();

			IManInput Input = null;
			// A null input from GetInput skips that link without raising an error, and the manager
			// that would have received it starts without it.
			if ((Input = m_SysMan.GetInput(MAN_TYPE.MED)) != null)
				m_MedMan.AcceptInput(Input);

			if ((Input = m_SysMan.GetInput(MAN_TYPE.DAT)) != null)
				m_DataMan.AcceptInput(Input);

			// Hands the CONN input registered at the top to SystemMan. Requests forwarded with
			// RequestEx(..., MAN_TYPE.CONN) name this same link.
			if ((Input = GetInput(MAN_TYPE.CONN)) != null)
				m_SysMan.AcceptInput(Input);

			if ((Input = m_SysMan.GetInput(MAN_TYPE.TSM)) != null)
				m_TSMan.AcceptInput(Input);

			// Started only after every link exists: DataMan and MediaMan first, then SystemMan,
			// whose inputs feed them, then TSMan.
			m_DataMan.StartService();
			m_MedMan.StartService();

			m_SysMan.StartService();

			m_TSMan.StartService();

			// StartService is the only place that registers the login-info handler with the UI
			// messenger, so Restart(false) relies on the registration made by an earlier start.
			m_Messenger.Messenger.Register<Message>("SetLoginInfo", SetLoginInfo);

			m_nStatus = SERVICE_STATUS.START;
			return 0;
		}

		/// <summary>
		/// Stops only this manager's threads and marks it stopped. The back-end managers keep
		/// running, which is what Restart(false) relies on.
		/// </summary>
		public override int StopService()
		{
			m_nStatus = SERVICE_STATUS.STOP;
			StopMsgThread();
			m_ScheduleBackup.StopSendThread();
			return 0;
		}

		/// <summary>
		/// Always returns -1: this manager takes no inputs from other managers.
		/// </summary>
		public override int AcceptInput(IManInput Input)
		{
			return -1;
		}

		/// <summary>
		/// Wraps a list of objects as a request and passes it to Request. The argument is cast to
		/// List&lt;BaseObj&gt;, not copied, so it must be a List and the request shares it with the
		/// caller. A null argument stays a null data list, as in the DISCONN call made from
		/// Response.
		/// </summary>
		public int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType,
			IEnumerable<BaseObj> lstBaseObj)
		{
			RequestObj ReqObj = new RequestObj(reqType, subReqType);
			ReqObj.m_lstData = (List<BaseObj>)lstBaseObj;
			
			// The flag is set before sending, so an UNAUTHORIZED event that arrives mid-upgrade
			// reports UPGRADE_FAIL_CANCEL instead of the plain unauthorized logout.
			if (reqType == REQ_TYPE.UPGRADE_DEVICE)
			{	
				m_bSWUpgading = true;
			}
            else if (reqType == REQ_TYPE.REQ_MS && subReqType == SUB_REQ_TYPE.MEDIASERVER_SW_INFO)
            {
                m_bSWUpgading = true;
            }
            else if (reqType == REQ_TYPE.DELETE && subReqType == SUB_REQ_TYPE.VIEWER)
            {
                // A viewer delete carries a DELETE_RECORD temporary parameter on its first item,
                // so the list must start with a BaseUnit. When the key is present, a camera-list
                // MediaServerConfig is appended to the same list. The value "True" picks
                // MS_CHANGE_DB and any other text picks MS_DELETE_DB. For example, [viewer with
                // DELETE_RECORD="True"] becomes [viewer, MediaServerConfig(MS_CHANGE_DB,
                // MS_CAMERA_LIST)].
                if (((BaseUnit)lstBaseObj.ToList()[0]).m_lstTempParam.ContainsKey("DELETE_RECORD"))
                {
                    MediaServerConfig msConfig = new MediaServerConfig();
                    msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST;
                    if (((BaseUnit)lstBaseObj.ToList()[0]).m_lstTempParam["DELETE_RECORD"] == "True")
                    {
                        msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_CHANGE_DB;
                    }
                    else
                    {
                        msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_DELETE_DB;
                    }
                    // The list is the caller's own, so the caller also sees the appended item. The
                    // key is removed afterward, so sending the same unit again does not append a
                    // second command.
                    ReqObj.m_lstData.Add(msConfig);
                    ((BaseUnit)lstBaseObj.ToList()[0]).m_lstTempParam.Remove("DELETE_RECORD");
                }
            }
			// Request may rewrite the command and data before forwarding, and its return value is
			// passed back unchanged.
			return Request(ref ReqObj);
		}

		/// <summary>
		/// Turns a typed parameter into a request. Most branches pack the parameter as XML into a
		/// single MediaServerConfig aimed at one recording server and send it as REQ_MS.
		/// Combinations not matched below return 0 without sending anything, so a wrong reqType or
		/// subReqType produces no error.
		/// </summary>
		public int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, 
			object reqParameter)
		{
			if (reqType == REQ_TYPE.GET)
			{
				// The archiving-schedule page asks for the servers' ObjectLists as GetMediaServerCameraList.
				if (subReqType == SUB_REQ_TYPE.MEDIASERVER_INFO || subReqType == SUB_REQ_TYPE.GetMediaServerCameraList)
				{
					// Answered from the repository without a server round trip. The lists come
					// from earlier MS_GET_MEDIASERVER replies stored by Response_MediaServer.
					m_Messenger.GetMediaServerInfoFromRepository(m_Repository.MsObjs);
					return 0;
				}
				else if (subReqType == SUB_REQ_TYPE.UPDATE_MS)
				{
					// reqParameter must be a boxed Guid here. The UI gets only that server's
					// lists, and control then falls through to the final return 0.
					Guid guid = (Guid)reqParameter;
					m_Messenger.GetMediaServerInfoFromRepository(m_Repository.GetMediaSeverInfo(guid));
				}
				else if (subReqType == SUB_REQ_TYPE.MEDIASERVER_BACKUP_GET || subReqType == SUB_REQ_TYPE.GetArchivingScheduleCameraReg)
				{
					RequestObj ReqObj = new RequestObj(reqType, subReqType);
					MediaServerConfig msConfig = new MediaServerConfig();

					// DbGuid must be valid Guid text; Guid.Parse throws on null or malformed
					// input. The outer command becomes REQ_MS while the subcommand is kept, so the
					// reply reaches Response_MediaServer, which routes it by the inner
					// MS_GET_INFO/MS_ARCHIVING pair.
					msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid);
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING;
					ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
					ReqObj.m_lstData.Clear();
					ReqObj.m_lstData.Add(msConfig);
					
					return Request(ref ReqObj);
				}
			}
			else if (reqType == REQ_TYPE.UPDATE)
			{
				// Each UPDATE branch below only fills msConfig; the shared tail after the chain
				// sends it. A subcommand matching no branch returns 0 with nothing sent.
				RequestObj ReqObj = new RequestObj(reqType, subReqType);
				MediaServerConfig msConfig = new MediaServerConfig();

				if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_BACKUP)
				{
					// At least one of DiskInfo or RecordInfo must be present, or ERROR is
					// returned. The target server is the DbParentGuid of the first entry, and
					// disks win when both are set, so DiskInfo[0] decides. The whole ObjectList
					// becomes the payload.
					if (((ObjectList)reqParameter).DiskInfo == null &&
						((ObjectList)reqParameter).RecordInfo == null)
					{
						return (int)RES_CODE.ERROR;
					}

					if (((ObjectList)reqParameter).DiskInfo != null)
					{
						msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).DiskInfo[0].DbParentGuid);
					}
					else if(((ObjectList)reqParameter).RecordInfo != null)
					{
						msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).RecordInfo[0].DbParentGuid);
					}
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_UPDATE_BACKUP;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
				}
				else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_DISK_INFO)
				{
					msConfig.Uuid = Guid.Parse(((DiskInfo)reqParameter).DbParentGuid);
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_DISK_INFO;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<DiskInfo>((DiskInfo)reqParameter);
				}
				else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_RECORD_INFO)
				{
					msConfig.Uuid = Guid.Parse(((RecordInfo)reqParameter).DbParentGuid);
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_RECORD_INFO;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<RecordInfo>((RecordInfo)reqParameter);
				}

				else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_ADD_CAM || ReqObj.m_nSubCommand == SUB_REQ_TYPE.SET_RECORDING_ARB_CONFIG)
				{
                    // At least one camera must be present, and the first camera's DbParentGuid
                    // names the target server. MEDIASERVER_ADD_CAM and SET_RECORDING_ARB_CONFIG
                    // send the same MS_ADD_CAMERA command; they differ only in how
                    // Response_MediaServer reports the reply.
                    if (((ObjectList)reqParameter).MsCamera == null)
                    {
                        return (int)RES_CODE.ERROR;
                    }
                    msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).MsCamera[0].DbParentGuid);
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_ADD_CAMERA;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);

				}

				else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_DELETE_CAM)
				{
                    // Same shape as the add branch, but sends MS_DEL_CAMERA. The database-delete
                    // branch below differs only in sending MS_DEL_CAMERA_DBDEL.
                    if (((ObjectList)reqParameter).MsCamera == null)
                    {
                        return (int)RES_CODE.ERROR;
                    }
                    msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).MsCamera[0].DbParentGuid);
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_DEL_CAMERA;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);

				}

				else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_DELETE_CAM_DB)
				{
					if (((ObjectList)reqParameter).MsCamera == null)
					{
						return (int)RES_CODE.ERROR;
					}
					msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).MsCamera[0].DbParentGuid);
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_DEL_CAMERA_DBDEL;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
				}

                // The recording-server page's Apply sends its record, disk and SSL settings as
                // MS_ALL_GET_RECORD_INFO once the disks have come back.
                else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_SSL_OPTION || ReqObj.m_nSubCommand == SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO)
                {
                    // Without DiskInfo, the Uuid keeps whatever MediaServerConfig's constructor
                    // gave it. Both subcommands send MS_SECURITY, with the whole list serialized
                    // as XML.
                    msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
                    if (((ObjectList)reqParameter).DiskInfo != null)
                    {
                        msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).DiskInfo[0].DbParentGuid);
                    }

                    msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_SECURITY;
                    msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }

				// Assign and Deassign name the server by the schedule they send first.
				else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_BACKUP_GET || ReqObj.m_nSubCommand == SUB_REQ_TYPE.GetArchivingScheduleCameraReg)
				{
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_UPDATE_DB;
					// The ?? fallback applies only when DbGuid is null, not when it is an empty
					// string. The fallback needs at least one archiving schedule in the list.
					msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid ?? ((ObjectList)reqParameter).MsArchivingSchedule[0].DbParentGuid);
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING;
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
				}
				else
				{
					return 0;
				}

				// The outer command becomes REQ_MS, and the list is emptied so msConfig is the
				// only item sent.
				ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
				ReqObj.m_lstData.Clear();
				ReqObj.m_lstData.Add(msConfig);
				return Request(ref ReqObj);
			}
			else if (reqType == REQ_TYPE.ADD)
			{
				// Only MEDIASERVER_BACKUP_GET fills msConfig; other ADD subcommands send an empty
				// MediaServerConfig. The command stays ADD here, and Request's ADD case turns
				// BACKUP_GET into REQ_MS before forwarding.
				RequestObj ReqObj = new RequestObj(reqType, subReqType);
				MediaServerConfig msConfig = new MediaServerConfig();

				if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_BACKUP_GET)
				{
					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_ADD_DB;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING;
					msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid);
					msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
				}

				ReqObj.m_nCommand = REQ_TYPE.ADD;
				ReqObj.m_lstData.Clear();
				ReqObj.m_lstData.Add(msConfig);
				return Request(ref ReqObj);
			}
			else if (reqType == REQ_TYPE.SSL_OPTION)
			{
				RequestObj ReqObj = new RequestObj(reqType, subReqType);
				CommonLib.Control.SSLInformation reqSSLInfoParam = new CommonLib.Control.SSLInformation();

				// The parameter replaces the fresh instance created above and must be an
				// SSLInformation. It is sent as the only data item under SSL_OPTION.
				reqSSLInfoParam = (CommonLib.Control.SSLInformation)reqParameter;
				ReqObj.m_lstData.Clear();
				ReqObj.m_lstData.Add(reqSSLInfoParam);

				return Request(ref ReqObj);
			}
            else if (reqType == REQ_TYPE.DELETE)
            {
                // Mirrors the ADD branch but sends MS_DELETE_DB. Request's DELETE case turns
                // BACKUP_GET into REQ_MS.
                RequestObj ReqObj = new RequestObj(reqType, subReqType);
                MediaServerConfig msConfig = new MediaServerConfig();

                if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_BACKUP_GET)
                {
                    msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_DELETE_DB;
                    msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING;
                    msConfig.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid);
                    msConfig.m_strXmlData = XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }

                ReqObj.m_nCommand = REQ_TYPE.DELETE;
                ReqObj.m_lstData.Clear();
                ReqObj.m_lstData.Add(msConfig);
                return Request(ref ReqObj);
            }
			// Unknown request types end here with nothing sent, as do GET branches that answer
			// locally or match no subcommand.
			return 0;
		}

		/// <summary>
		/// For callers that build the RequestObj themselves; nothing is added beyond what Request
		/// does.
		/// </summary>
		public int RequestCall(RequestObj reqObj)
		{
			return Request(ref reqObj);
		}

		/// <summary>
		/// Used with DisplayConfigResLog around requests handled locally, such as backup and PTZ.
		/// Both log the command pair and sequence id with the local time, and the response line
		/// also logs the result code.
		/// </summary>
		private void DisplayConfigReqLog(RequestObj ReqObj)
		{

			LogManager.OutputDebugString((int)SUB_LOG_TYPE.REQ, this,
				String.Format("[REQ-CONFIG] [CMD({0}/{1}),SEQ({2})] : TIME({3})",
				ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, DateTime.Now),
				SUB_LOG_TYPE.REQ);
		}

		private void DisplayConfigResLog(RequestObj ResObj)
		{
			LogManager.OutputDebugString((int)SUB_LOG_TYPE.REQ, this,
				String.Format("[RES-CONFIG] [CMD({0}/{1}),SEQ({2}, RES({3})] : TIME({4})",
				ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID,
				ResObj.m_nResCode, DateTime.Now),
				SUB_LOG_TYPE.REQ);
		}

		/// <summary>
		/// Decides for each request whether it is answered here, rewritten, or forwarded. Branches
		/// that return 0 are handled inside this class. Branches that break reach RequestEx at the
		/// end, some after the command is turned into REQ_MS and the data replaced by one
		/// MediaServerConfig. Unmatched commands and subcommands are forwarded as they are.
		/// </summary>
		public override int Request(ref RequestObj ReqObj)
		{
			switch (ReqObj.m_nCommand)
			{
				case REQ_TYPE.GET:
					{
						// The archiving-schedule page asks for the unit list as GetMediaServerInfoFromRepository.
						if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SEARCH_UNIT || ReqObj.m_nSubCommand == SUB_REQ_TYPE.GetMediaServerInfoFromRepository)
						{
							// Both subcommands are answered with the cached unit list.
							m_Messenger.GetUnitList(m_Repository.Units);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_ETC_TABLE)
						{
							m_Messenger.GetEntityList(m_Repository.Entities);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_SITE)
						{
							List<BaseConfig> lstFederationUnit = m_Repository.GetFederationList(typeof(FederationSiteInfo));
							m_Messenger.GetFederationUnitList(lstFederationUnit);


							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ALL)
						{
							// A GET ALL coming through here is answered with 0 and nothing is
							// sent. The full load is sent by ShowViewer directly through
							// RequestEx.
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM_INFO)
						{
							// A new XMLManager each time, so the login info reflects the current
							// file.
							string strDBPath = CommUtil.GetDBFilePathRegValue();
							m_LocalDBManager = new XMLManager(strDBPath);
							LogInInfo loginInfo = m_LocalDBManager.GetLogInInfo();
							this.m_Messenger.OnGetLogInInfo(loginInfo);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP)
						{
							DisplayConfigReqLog(ReqObj);

							// Backup requests are served from ScheduleBackup and logged with a
							// request/response pair, without a server round trip.
							List<SBBackupList> lstBackup = m_ScheduleBackup.GetScheduleBackupList();
							this.m_Messenger.GetBackupScheduleList(lstBackup);

							DisplayConfigResLog(ReqObj);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_STATUS_START)
						{
							DisplayConfigReqLog(ReqObj);
							// The first data item must be a SystemInfo. Its m_bViewCamName2 value
							// is passed on, the same field the SYSTEM_INFO update hands to
							// ChangeUseDevicesName.
							SystemInfo systemInfo = (SystemInfo)ReqObj.m_lstData[0];
							m_ScheduleBackup.GetBackupStatus(systemInfo.m_bViewCamName2);
							DisplayConfigResLog(ReqObj);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_STATUS_STOP)
						{
							DisplayConfigReqLog(ReqObj);
							m_ScheduleBackup.StopBackupStatus();
							DisplayConfigResLog(ReqObj);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_OPTION)
						{
							DisplayConfigReqLog(ReqObj);
							// The new SBOption is immediately replaced by the object
							// GetBackupOption returns.
							SBOption sbOption = new SBOption();
							sbOption = m_ScheduleBackup.GetBackupOption();
							this.m_Messenger.GetBackupOption(sbOption);
							DisplayConfigResLog(ReqObj);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_DISK_INFO)
						{
							// The target server comes from the first item's Uuid and ParentUuid,
							// which must be a BaseUnit. The empty DiskInfoList is the payload
							// template. The branch then breaks, so the rewritten request is
							// forwarded.
							BaseUnit _baseUnit = (BaseUnit)ReqObj.m_lstData[0];
							MediaServerConfig msConfig = new MediaServerConfig();
							msConfig.Uuid = _baseUnit.Uuid;
							msConfig.ParentUuid = _baseUnit.ParentUuid;
							msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
							msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_DISK_INFO;

							DiskInfoList diskInfo = new DiskInfoList();
							msConfig.m_strXmlData = XMLSerializeManager.SerializeString<DiskInfoList>(diskInfo);

							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
							ReqObj.m_lstData.Clear();
							ReqObj.m_lstData.Add(msConfig);
						}
						// The recording-server page asks the chosen server's record info as MS_ALL_GET_RECORD_INFO.
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_RECORD_INFO || ReqObj.m_nSubCommand == SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO)
						{
							BaseUnit _baseUnit = (BaseUnit)ReqObj.m_lstData[0];
							// A null first item ends the request with 0 and nothing sent.
							if (_baseUnit == null)
								return 0;
							MediaServerConfig msConfig = new MediaServerConfig();
							msConfig.Uuid = _baseUnit.Uuid;
							msConfig.ParentUuid = _baseUnit.ParentUuid;
							msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
							msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_RECORD_INFO;

							// The RecordInfo sent carries only the Type set here, as the request
							// template.
							RecordInfo recordinfo = new RecordInfo();
							recordinfo.Type = 41;
							msConfig.m_strXmlData = XMLSerializeManager.SerializeString<RecordInfo>(recordinfo);

							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
							ReqObj.m_lstData.Clear();
							ReqObj.m_lstData.Add(msConfig);
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_ADD_LIST)
						{
							// Same build as the disk branch, asking MS_CAMERA_LIST. The next
							// branch asks MS_DEVICE_CAMERA_LIST. Both replies are stored under
							// their own subcommand and reach the UI through
							// GetMediaServerCameraList.
							BaseUnit _baseUnit = (BaseUnit)ReqObj.m_lstData[0];
							MediaServerConfig msConfig = new MediaServerConfig();
							msConfig.Uuid = _baseUnit.Uuid;
							msConfig.ParentUuid = _baseUnit.ParentUuid;
							msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
							msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST;

							MsUnit msUnit = new MsUnit();
							msConfig.m_strXmlData = XMLSerializeManager.SerializeString<MsUnit>(msUnit);

							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
							ReqObj.m_lstData.Clear();
							ReqObj.m_lstData.Add(msConfig);
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_CAM_LIST)
						{
							BaseUnit _baseUnit = (BaseUnit)ReqObj.m_lstData[0];
							MediaServerConfig msConfig = new MediaServerConfig();
							msConfig.Uuid = _baseUnit.Uuid;
							msConfig.ParentUuid = _baseUnit.ParentUuid;
							msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
							msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_DEVICE_CAMERA_LIST;

							MsUnit msUnit = new MsUnit();
							msConfig.m_strXmlData = XMLSerializeManager.SerializeString<MsUnit>(msUnit);

							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
							ReqObj.m_lstData.Clear();
							ReqObj.m_lstData.Add(msConfig);
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_SSL_OPTION)
						{
							// Same build, asking MS_SECURITY with an empty MsSSLCfg template. The
							// reply is stored through UpdateRecordingServerSSLOption.
							BaseUnit _baseUnit = (BaseUnit)ReqObj.m_lstData[0];
							MediaServerConfig msConfig = new MediaServerConfig();
							msConfig.Uuid = _baseUnit.Uuid;
							msConfig.ParentUuid = _baseUnit.ParentUuid;
							msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
							msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_SECURITY;
							
							MsSSLCfg msSSLCfgModel = new MsSSLCfg();                            
							msConfig.m_strXmlData = XMLSerializeManager.SerializeString<MsSSLCfg>(msSSLCfgModel);

							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
							ReqObj.m_lstData.Clear();
							ReqObj.m_lstData.Add(msConfig);
						}
					}
					break;
				case REQ_TYPE.UPDATE:
					{
						// Backup-list changes go to ScheduleBackup, the UI is told, and
						// ApplyScheduleBackup runs. Nothing is forwarded, and an empty list only
						// logs.
						if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP)
						{
							DisplayConfigReqLog(ReqObj);

							if (ReqObj.m_lstData.Count != 0)
							{
								SBBackupList backupElement = (SBBackupList)ReqObj.m_lstData[0];

								// When UpdateBackupList returns true, a first assignment with
								// operation REPLACE or UPDATE sends back only that element and
								// returns early. That path skips ApplyScheduleBackup and the
								// response log. Any other accepted change sends the whole list.
								// When it returns false, the element alone is echoed back.
								if (m_ScheduleBackup.UpdateBackupList(backupElement))
								{
									List<SBBackupList> lstBackup = m_ScheduleBackup.GetScheduleBackupList();
									if (backupElement.m_lstSBAssignTable.Count != 0)
									{
										/* Heartbeat로 받은 메시지 업데이트는 다시 표시할 필요가 없다.*/
										if (backupElement.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.UA_REPLACE
											|| backupElement.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.UA_UPDATE)
										{
											lstBackup.Clear();
											lstBackup.Add(backupElement);
											this.m_Messenger.UpdateBackupScheduleList(lstBackup);
											return 0;
										}
									}
									this.m_Messenger.UpdateBackupScheduleList(lstBackup);
								}
								else
								{
									List<SBBackupList> lstBackup = new List<SBBackupList>();
									lstBackup.Add(backupElement);
									this.m_Messenger.UpdateBackupScheduleList(lstBackup);
								}
								m_ScheduleBackup.ApplyScheduleBackup();
							}
							DisplayConfigResLog(ReqObj);

							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_OPTION)
						{
							DisplayConfigReqLog(ReqObj);
							
							// An empty list returns before anything is applied or logged as a
							// response.
							if (ReqObj.m_lstData.Count == 0)
							{
								return 0;
							}
							SBOption backupOption = (SBOption)ReqObj.m_lstData[0];
							m_ScheduleBackup.UpdateBackupOption(backupOption);
							DisplayConfigResLog(ReqObj);

							// The UI receives the option object through the unit-list update path.
							m_Messenger.UpdateUnitList(ReqObj.m_lstData);
							
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA)
						{
                            // Shortcut collisions are checked here against the cache. A duplicate
                            // is answered with DUPLICATE_SHORTCUT through OnResponse and is not
                            // forwarded. A free shortcut breaks, and the update goes on to the
                            // server.
                            Camera param = (Camera)ReqObj.m_lstData[0];
							bool bRet = m_Repository.IsDuplicateCameraShortCut(param.Uuid, param.m_strShortCut);
							if (bRet)
							{
								ReqObj.m_nResCode = RES_CODE.DUPLICATE_SHORTCUT;
								m_Messenger.OnResponse(ReqObj);
								return 0;
							}
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM_INFO)
						{
							// The language and device-name choice are applied to ScheduleBackup
							// first, and the same request is then forwarded.
							SystemInfo param = (SystemInfo)ReqObj.m_lstData[0];
							m_ScheduleBackup.ChangeLanguage(param.m_nLanguage);
							m_ScheduleBackup.ChangeUseDevicesName(param.m_bViewCamName2);
						}
					}
					break;
				case REQ_TYPE.ADD:
					{
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP)
						{
							DisplayConfigReqLog(ReqObj);

							// The first item must be an SBBackupList. It is added locally and
							// echoed to the UI as a one-item list.
							SBBackupList backupElement = (SBBackupList)ReqObj.m_lstData[0];
							m_ScheduleBackup.AddBackupList(backupElement);

							List<SBBackupList> lstBackup = new List<SBBackupList>();
							lstBackup.Add(backupElement);
							this.m_Messenger.AddBackupScheduleList(lstBackup);

							DisplayConfigResLog(ReqObj);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_BACKUP_GET)
						{
							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
						}
					}
					break;
				case REQ_TYPE.DELETE:
					{
						if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP)
						{
							DisplayConfigReqLog(ReqObj);

							// Deleted from ScheduleBackup and echoed to the UI as a one-item list;
							// nothing is forwarded.
							SBBackupList backupElement = (SBBackupList)ReqObj.m_lstData[0];
							m_ScheduleBackup.DeleteList(backupElement);

							List<SBBackupList> lstBackup = new List<SBBackupList>();
							lstBackup.Add(backupElement);
							this.m_Messenger.DeleteBackupScheduleList(lstBackup);

							DisplayConfigResLog(ReqObj);
							return 0;
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_DISK)
						{
							// The data becomes a single empty MediaServerConfig while the command
							// stays DELETE, and the request is forwarded.
							MediaServerConfig msConfig = new MediaServerConfig();
							ReqObj.m_lstData.Clear();
							ReqObj.m_lstData.Add(msConfig);
						}
						else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER_BACKUP_GET)
						{
							ReqObj.m_nCommand = REQ_TYPE.REQ_MS;
						}
					}
					break;
				case REQ_TYPE.PTZ_CTRL:
				case REQ_TYPE.PTZ_RELEASE:
					{
						// The list must not be empty. A PtzCtrl is passed to the UI messenger, not
						// to the server. Either way the request ends here with 0.
						if (ReqObj.m_lstData[0].GetType() == typeof(PtzCtrl))
						{
							DisplayConfigReqLog(ReqObj);
							m_Messenger.ReqIMVPtzControl((PtzCtrl)ReqObj.m_lstData[0]);
							DisplayConfigResLog(ReqObj);
						}
						return 0;
					}
				case REQ_TYPE.CONFIGURATION:
					{
						if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_OPTION)
						{
							DisplayConfigReqLog(ReqObj);
							// Handled entirely by ScheduleBackup.InitXmlDataBase; nothing is
							// forwarded.
							m_ScheduleBackup.InitXmlDataBase();
							DisplayConfigResLog(ReqObj);
							return 0;
						}
					}
					break;
				case REQ_TYPE.PTZ_EVENT_TABLE:
					// Answered from the DataCenter's event table without a round trip.
					m_Messenger.OnResEventTable(m_DataCenter.EvtTable);
					return 0;
				case REQ_TYPE.LAYOUT_USERGROUP_ASSIGN:
					{
						// The data must start with a Layout. One UPDATE/LAYOUT_ASSIGN is sent for
						// each user group linked to this layout's group, each adding this one
						// layout node; three matching groups produce three requests. With no
						// matching group nothing is sent, and 0 is returned whatever RequestEx
						// returns.
						Layout layout = (Layout)ReqObj.m_lstData[0];
						List<Guid> lstUserGroupGuid = m_Repository.GetUserGroupGuidListbyLayoutGroupUID(layout.ParentUuid, layout.Uuid);
						for (int i = 0; i < lstUserGroupGuid.Count; i++)
						{
							LayoutTableInfo layoutTableInfo = new LayoutTableInfo();
							layoutTableInfo.Operation = LayoutTableInfo.OPERATION.ADD;
							layoutTableInfo.Uuid = lstUserGroupGuid[i];

							LayoutTableInfo.LayoutAssignInfo assignInfo = new LayoutTableInfo.LayoutAssignInfo();
							assignInfo.ParentNodeGuid = layout.ParentUuid;
							assignInfo.NodeGuid = layout.Uuid;
							layoutTableInfo.LayoutAssignList.Add(assignInfo);

							RequestObj assignReqObj = new RequestObj(REQ_TYPE.UPDATE, SUB_REQ_TYPE.LAYOUT_ASSIGN);
							assignReqObj.m_lstData.Add(layoutTableInfo);
							RequestEx(ref assignReqObj, MAN_TYPE.CONN);
						}
						return 0;
					}
				default:
					{
					}
					break;
			}

			// Forwarded on the CONN link, and its return value becomes Request's result.
			return RequestEx(ref ReqObj, MAN_TYPE.CONN);
		}

		/// <summary>
		/// Handles one server reply on the dispatcher thread. It first filters unauthorized and
		/// forced-logout replies, then switches on the command to update the repository and
		/// DataCenter and notify the UI. It returns 0, except that the REQ_MS result of
		/// Response_MediaServer is passed through; OnResponse discards the value either way.
		/// </summary>
		int Response(RequestObj ResObj)
		{
			if ((ResObj.m_nCommand == REQ_TYPE.ADD ||
				 ResObj.m_nCommand == REQ_TYPE.UPDATE ||
				 ResObj.m_nCommand == REQ_TYPE.DELETE) &&
				 ResObj.m_nResCode == RES_CODE.UNAUTHORIZED)
			{
                // An unauthorized ADD, UPDATE or DELETE is logged and dropped. DEVICE_CHECK
                // continues without logging, and CAMERA_SEARCH and VIEWER continue after logging.
                // An unauthorized UPDATE/USER stops here, while an unauthorized ADD/VIEWER reaches
                // the ADD case with a non-success code.
                if (ResObj.m_nSubCommand != SUB_REQ_TYPE.DEVICE_CHECK)
                {
                    DisplayConfigResLog(ResObj);

                    if (ResObj.m_nSubCommand != SUB_REQ_TYPE.CAMERA_SEARCH &&
                        ResObj.m_nSubCommand != SUB_REQ_TYPE.VIEWER)
                    {
                        return 0;
                    }
                }
			}
			else if (ResObj.m_nResCode == RES_CODE.FORCED_LOGOUT_NOTIFICATION
				&& ResObj.m_nCommand == REQ_TYPE.UPDATE)
			{
				// A forced logout on an UPDATE bypasses every repository change and goes straight
				// to the UI.
				m_Messenger.OnResponse(ResObj);
				return 0;
			}

			switch (ResObj.m_nCommand)
			{
				#region REQ_TYPE.CONN
				case REQ_TYPE.CONN:
					{
						// The login result for the UI: the result code, then the lock time and
						// failed-login count from the first LogInInfo, both cast to int.
						object[] param = new object[3];
						param[0] = (int)ResObj.m_nResCode;
						param[1] = (int)((LogInInfo)ResObj.m_lstData[0]).m_nLockTime;
						param[2] = (int)((LogInInfo)ResObj.m_lstData[0]).m_nLogInFailCnt;
						this.m_Messenger.LogInRespone(param);
					}

					break;
				#endregion
				#region REQ_TYPE.DISCONN
				case REQ_TYPE.DISCONN:
					{
						break;
					}
				#endregion
				#region REQ_TYPE.ADD
				case REQ_TYPE.ADD:
					{
						if (ResObj.m_nResCode == RES_CODE.SUCCESS)
						{
							List<BaseObj> lstAdd = new List<BaseObj>();
							List<BaseObj> lstAdd5 = null;

							// Viewer adds report the channels whose activation status is false.
							// That status is read before the loop below puts the reply into the
							// repository. Other adds report the opposite set after the loop.
							// Entities are excluded in both cases.
							if (ResObj.m_nSubCommand == SUB_REQ_TYPE.VIEWER)
							{
								lstAdd5 = ResObj.m_lstData.FindAll(delegate(BaseObj u)
								{
									if (u is Camera || u is Sensor || u is Relay || u is Epos)
									{
										Boolean m_Camera5 = this.m_Repository.GetCurrentActivationStatus(u.Uuid);
										return !m_Camera5;
									}
									else if (u is BaseEntity)
									{
										return false;
									}

									return false;
								});

								m_Messenger.AddUnitList(lstAdd5);

							}

							for (int i = 0; i < ResObj.m_lstData.Count; i++)
							{
								// Units and configs are added, then looked up again so the UI
								// receives the repository's own instances. Entities are stored but
								// not reported.
								BaseObj _baseObj = ResObj.m_lstData[i];
								if (_baseObj is BaseUnit)
								{
									m_Repository.AddChannel((BaseUnit)_baseObj);
									lstAdd.Add(m_Repository.GetUnit(_baseObj.Uuid));
								}
								else if (_baseObj is BaseConfig)
								{
									m_Repository.AddConfiguration((BaseConfig)_baseObj);
									lstAdd.Add(m_Repository.GetConfig(_baseObj.Uuid));
								}
								else if (_baseObj is CommonLib.Channels.Entities.BaseEntity)
								{
									m_Repository.AddEntity((CommonLib.Channels.Entities.BaseEntity)_baseObj);
								}
							}

							if (ResObj.m_nSubCommand != SUB_REQ_TYPE.VIEWER)
							{
								// Reports the active channels together with every non-entity,
								// non-channel object in lstAdd.
								lstAdd5 = lstAdd.FindAll(delegate (BaseObj u)
								{
									if (u is Camera || u is Sensor || u is Relay || u is Epos)
									{
										Boolean m_Camera5 = this.m_Repository.GetCurrentActivationStatus(u.Uuid);
										return m_Camera5;
									}
                                    else if (u is BaseEntity)
                                    {
                                        return false;
                                    }

									return true;
								});

								m_Messenger.AddUnitList(lstAdd5);
							}

						}

						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_SEARCH ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.VIEWER ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE_CHECK ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_ACTION ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENTMAIL)
						{
							// Channels flagged RUNNING_FROM_OFF_SERVER are removed before the page
							// sees the reply, whatever the result code. Camera matches with is, so
							// subclasses count, while Sensor, Relay and Epos need the exact type.
							// [camera A flagged, camera B] becomes [B]. Except yields distinct
							// elements, so a repeated object appears once.
							ResObj.m_lstData = ResObj.m_lstData.Except(
								ResObj.m_lstData.FindAll(delegate(BaseObj u)
								{
									if (u is Camera)
									{
										if ((((BaseUnit)(BaseChannel)u).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
											return true;
									}
									else if (u.GetType() == typeof(Sensor))
									{
										if ((((BaseUnit)(BaseChannel)u).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
											return true;

									}
									else if (u.GetType() == typeof(Relay))
									{
										if ((((BaseUnit)(BaseChannel)u).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
											return true;
									}
									else if (u.GetType() == typeof(Epos))
									{
										if ((((BaseUnit)(BaseChannel)u).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
											return true;
									}

									return false;
								})).ToList();
							m_Messenger.OnResponse(ResObj);
						}

						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_UNIT)
						{
							m_Messenger.OnResponse(ResObj);
						}

						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_SEARCH)
						{
							// Uses the filtered list, so flagged channels trigger no media-server
							// request.
							this.ReqMediaServerInfoList(ResObj.m_lstData);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.UPDATE
				case REQ_TYPE.UPDATE:
					{
						// Video-set replies, and replies whose first item is a VideoSetInfo, are
						// ignored. Reaching the type check needs a non-empty list.
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.VIDEO_SET)
						{
							return 0;
						}
						else if (ResObj.m_lstData[0].GetType() == typeof(VideoSetInfo))
						{
							return 0;
						}

						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_UNIT)
						{
							// Every item must be a BaseConfig. After the update, the UI gets the
							// repository's full federation site list, not just the changed
							// entries.
							List<BaseConfig> lstFederation = new List<BaseConfig>();
							for (int i = 0; i < ResObj.m_lstData.Count; i++)
							{
								lstFederation.Add((BaseConfig)ResObj.m_lstData[i]);
							}
							m_Repository.UpdateFederationObjects(lstFederation);
							List<BaseConfig> lstFederationUnit = m_Repository.GetFederationList(typeof(FederationSiteInfo));
							m_Messenger.GetFederationUnitList(lstFederationUnit);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_ETC ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_ETC_LIST)
						{
							// Event-etc replies go to the UI without touching the repository.
							m_Messenger.UpdateUnitList(ResObj.m_lstData);
						}
						else if (ResObj.m_nResCode != RES_CODE.NO_CHANGE)
						{
							// Items are split by type for the repository. An item that is both a
							// BaseUnit and a BaseConfig would land in both lists. The UI gets the
							// whole reply, including items in neither list. A NO_CHANGE code skips
							// this block.
							List<BaseUnit> lstUnits = new List<BaseUnit>();
							List<BaseConfig> lstConfigs = new List<BaseConfig>();
							for (int i = 0; i < ResObj.m_lstData.Count; i++)
							{
								if (ResObj.m_lstData[i] is BaseUnit)
									lstUnits.Add((BaseUnit)ResObj.m_lstData[i]);
								if (ResObj.m_lstData[i] is BaseConfig)
									lstConfigs.Add((BaseConfig)ResObj.m_lstData[i]);
							}
							if (lstUnits.Count > 0)
								m_Repository.UpdateChannels(lstUnits);
							if (lstConfigs.Count > 0)
								m_Repository.UpdateConfigurations(lstConfigs);
							m_Messenger.UpdateUnitList(ResObj.m_lstData);
						}

						if ((
							ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_SEARCH ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.VIEWER ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE_CHECK ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENTMAIL ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_VMD ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_EXTERNAL ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.LOG_SETUP ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_IO ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_SENSOR ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_MOTION ||
							ResObj.m_nSubCommand == SUB_REQ_TYPE.SMTP
							) || (ResObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER)
						)
						{

							// These subcommands are also reported to the page that sent them. Any
							// online media server in the reply is then asked for its object list.
							m_Messenger.OnResponse(ResObj);
							this.ReqMediaServerInfoList(ResObj.m_lstData);

						}

						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.USER)
						{
							// When the edited user is the one logged in here, this client
							// disconnects and closes. Response already runs on the dispatcher, so
							// BeginInvoke defers the logout dialogs until this reply is fully
							// handled. The comparison needs a prior LOGIN event.
							User pCurrentLoginUser = (User)ResObj.m_lstData[0];

							if (pCurrentLoginUser.Uuid == m_LoginUser.Uuid)
							{
								// A null list is cast through, so the DISCONN request carries no
								// data.
								RequestCall(REQ_TYPE.DISCONN, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
								m_mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
								{
									this.m_Messenger.OnLogoutResponse(RES_CODE.USER_INFO_CHANGED);
									this.m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.USER_INFO_CHANGED);
								}));
							}
						}
						// Device, camera and PTZ updates also get a device-specific notification,
						// in addition to any OnResponse above.
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE || ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA
							|| ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_PTZ)
						{
							this.m_Messenger.UpdateDeviceResponse(ResObj);
						}
						if ((ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_SITE || ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_UNIT)
							|| ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_REQUEST
							|| ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_EVENT_LIST
							)
						{
							m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.DELETE
				case REQ_TYPE.DELETE:
					{
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_UNIT
							|| ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_REQUEST)
						{

							// Federation deletes change the repository and UI only on SUCCESS.
							// Other deletes are applied whatever the result code, and only the
							// federation subcommands get an OnResponse.
							if (ResObj.m_nResCode == RES_CODE.SUCCESS)
							{
								this.m_Repository.DeleteObjectList(ResObj.m_lstData);
								this.m_Messenger.DeleteUnitList(ResObj.m_lstData);
							}

						}
						else
						{
							this.m_Repository.DeleteObjectList(ResObj.m_lstData);
							this.m_Messenger.DeleteUnitList(ResObj.m_lstData);
						}

						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_UNIT
							|| ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_REQUEST)
						{

							m_Messenger.OnResponse(ResObj);

						}

					}
					break;
				#endregion
				#region REQ_TYPE.GET
				case REQ_TYPE.GET:
					{
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.ALL)
						{
							// A full reload: the cached objects are dropped, units and configs
							// come from the reply, and entities come from the DataCenter's
							// existing list.
							this.m_Repository.ClearAllObjects();

							List<BaseObj> lstBaseObj = ResObj.m_lstData.Where(u => u is BaseUnit).ToList();
							List<BaseObj> lstConfig = ResObj.m_lstData.Where(c => c is BaseConfig).ToList();
							List<BaseEntity> lstEntity = m_DataCenter.GetAllEntityList();
							m_Repository.AddObjectAll3(lstBaseObj, lstConfig, lstEntity);
							// The answer fills the DataCenter as the system manager fills it from the
							// server's objects: units, configs, site tables, and the user groups' layout
							// tables, which replace the DataCenter's. The layout assignment reads the user
							// groups and these tables there.
							foreach (LayoutTable layoutTable in m_DataCenter.GetAllLayoutList())
								m_DataCenter.DeleteLayoutList(layoutTable.Uuid);
							// Each object is tried as BaseUnit, then BaseConfig, then SiteTable,
							// then LayoutTable, and other types are skipped. Locals are used
							// because AddChannel and AddConfig take their argument by ref.
							foreach (BaseObj RcvObj in ResObj.m_lstData)
							{
								BaseUnit pBaseUnit = RcvObj as BaseUnit;
								BaseConfig pBaseConfig = RcvObj as BaseConfig;
								if (pBaseUnit != null)
									m_DataCenter.AddChannel(ref pBaseUnit);
								else if (pBaseConfig != null)
									m_DataCenter.AddConfig(ref pBaseConfig);
								else if (RcvObj is SiteTable)
									m_DataCenter.AddSiteTable(RcvObj.Uuid, (SiteTable)RcvObj);
								else if (RcvObj is LayoutTable)
									m_DataCenter.AddLayoutList(RcvObj.Uuid, (LayoutTable)RcvObj);
							}

							// A cached unit count at or below DEF_VALUE.INIT_SM_UNIT_CNT counts as
							// no channels. A count equal to that constant reports NO_CHANNEL, and
							// one more reports SUCCESS. The lock time and failure count are 0 in
							// both.
							if (!(this.m_Repository.Units.Count > DEF_VALUE.INIT_SM_UNIT_CNT))
							{
								object[] param = new object[3];
								param[0] = RES_CODE.NO_CHANNEL;
								param[1] = 0;
								param[2] = 0;
								this.m_Messenger.LogInRespone(param);
							}
							else
							{
								object[] param = new object[3];
								param[0] = RES_CODE.SUCCESS;
								param[1] = 0;
								param[2] = 0;
								this.m_Messenger.LogInRespone(param);
							}

							// After the login result is sent, every online media server in the
							// reply is asked for its object list.
							this.ReqMediaServerInfoList(ResObj.m_lstData);

						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENTMAIL)
						{
							this.m_Messenger.GetEventEmail(ResObj.m_lstData);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CMSLIST)
						{
							this.m_Messenger.OnResponse(ResObj);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.VIDEO_SET)
						{
							// Only a PresetGroupCtrl first item is passed on.
							if (ResObj.m_lstData[0].GetType() == typeof(PresetGroupCtrl))
								this.m_Messenger.GetPresetGroup((PresetGroupCtrl)ResObj.m_lstData[0]);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP)
						{
							this.m_Messenger.GetBackupScheduleList(ResObj.m_lstData);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_STATUS_START)
						{
							this.m_Messenger.GetBackupStatus(ResObj.m_lstData);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_TABLE)
						{
							// The first item must be an EventActionTable.
							this.m_Messenger.ResGetBrodcastFilePath((EventActionTable)ResObj.m_lstData[0]);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.GET_GEO_INFO)
						{
							// An empty GEO reply is ignored.
							if (ResObj.m_lstData.Count != 0)
							{
								m_Messenger.GetGISServerInfo((GISServerInfo)ResObj.m_lstData[0]);
							}
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_REQUEST)
						{
							this.m_Messenger.GetFederationRequestList(ResObj.m_lstData);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_UNIT)
						{
							if (ResObj.m_nResCode == RES_CODE.SUCCESS)
							{
								// On success the cached federation list is replaced, not merged,
								// and each item must be a BaseConfig. A failed reply changes
								// nothing.
								m_Repository.ClearFederationList();
								for(int i=0 ; i<ResObj.m_lstData.Count ; i++)
								{
									BaseConfig _baseObj = (BaseConfig)ResObj.m_lstData[i];
									m_Repository.AddFederationObject(_baseObj);
								}
								this.m_Messenger.GetFederationUnitList(ResObj.m_lstData);
							}
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_EVENT_LIST)
						{
							this.m_Messenger.GetFederationEventList(ResObj.m_lstData);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_LIST)
						{
							m_Messenger.OnResponse(ResObj);
						}
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.GEOMAPPING)
                        {
                            // Geomapping replies reuse the unit-list path to reach the UI.
                            m_Messenger.GetUnitList(ResObj.m_lstData);
                        }
					}
					break;
				#endregion
				#region REQ_TYPE.VIDEO_INFO
				case REQ_TYPE.VIDEO_INFO:
					{
						// The first item must be a VideoProfile. The page gets both the profile
						// and the raw reply.
						this.m_Messenger.OnGetVideoList((VideoProfile)ResObj.m_lstData[0]);
						this.m_Messenger.OnResponse(ResObj);
					}
					break;
				#endregion
				#region REQ_TYPE.PTZ_PRESET
				case REQ_TYPE.PTZ_PRESET:
					{
						if (ResObj.m_lstData[0].GetType() == typeof(PtzCtrl))
						{
							// Passed on only when the first item is a PtzCtrl.
							this.m_Messenger.ResCameraPresetList(ResObj);
							this.m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				// The camera's position, asked when the preset page saves a dewarp view.
				case REQ_TYPE.SET_PTZ_ABS_MOVE:
					this.m_Messenger.GetAbsPosition(ResObj.m_lstData[0]);
					break;
				#region REQ_TYPE.UPDATE_UNIT
				case REQ_TYPE.UPDATE_UNIT:
				case REQ_TYPE.UPDATE_UNIT_EX:
					{
						// Non-units are left out of the repository and unit-list updates.
						// OnResponse and the media-server request still see the full reply.
						List<BaseUnit> listUnits = new List<BaseUnit>();
						foreach (BaseObj u in ResObj.m_lstData)
						{
							if (!(u is BaseUnit))
							{
								continue;
							}

							listUnits.Add((BaseUnit)u);
						}

						this.m_Repository.UpdateChannels(listUnits);
						this.m_Messenger.UpdateUnitList(listUnits);
						this.m_Messenger.OnResponse(ResObj);

						ReqMediaServerInfoList(ResObj.m_lstData);
					}
					break;
				#endregion
				case REQ_TYPE.ALARM_CTRL:
				case REQ_TYPE.ALARM_CTRL_EX:
					{
						// Same as UPDATE_UNIT, without the media-server request.
						List<BaseUnit> listAlarmCtrls = new List<BaseUnit>();
						foreach (BaseObj u in ResObj.m_lstData)
						{
							if (!(u is BaseUnit))
							{
								continue;
							}

							listAlarmCtrls.Add((BaseUnit)u);
						}

						this.m_Repository.UpdateChannels(listAlarmCtrls);
						this.m_Messenger.UpdateUnitList(listAlarmCtrls);
						this.m_Messenger.OnResponse(ResObj);
						break;
					}
				#region REQ_TYPE.UPGRADE_DEVICE
				case REQ_TYPE.UPGRADE_DEVICE:
					{
						// Any upgrade result other than UPGRADE_IMAGE_COMPLETED clears the upgrade
						// flag, so the flag stays set through completed-image notices.
						if (ResObj.m_lstData[0].GetType() == typeof(SwUpgrade))
						{
							if (ResObj.m_nResCode != RES_CODE.UPGRADE_IMAGE_COMPLETED)
							{
								m_bSWUpgading = false;
							}
							this.m_Messenger.ResDevUpdate(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.REQ_CONFIG_FILE
				case REQ_TYPE.REQ_CONFIG_FILE:
					{
						// Export replies reach ResConfigExport only with a CfgExport item, while
						// SYSTEM_INFO replies are forwarded raw. The import case below follows the
						// same pattern with CfgImport.
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE)
						{
							if (ResObj.m_lstData[0].GetType() == typeof(CfgExport))
								this.m_Messenger.ResConfigExport(ResObj);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM_INFO)
						{
							this.m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.RES_CONFIG_FILE
				case REQ_TYPE.RES_CONFIG_FILE:
					{
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE)
						{
							if (ResObj.m_lstData[0].GetType() == typeof(CfgImport))
								this.m_Messenger.ResConfigImport(ResObj);
						}
						else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM_INFO)
						{
							this.m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.CONFIGURATION
				case REQ_TYPE.CONFIGURATION:
					{
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM_INFO)
						{
							this.m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.MEDIA_START
				case REQ_TYPE.MEDIA_START:
					{
						// Media start and stop replies are forwarded only when the first item is a
						// MediaReq.
						if (ResObj.m_lstData[0].GetType() == typeof(MediaReq))
						{
							this.m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.MEDIA_STOP
				case REQ_TYPE.MEDIA_STOP:
					{
						if (ResObj.m_lstData[0].GetType() == typeof(MediaReq))
						{
							this.m_Messenger.OnResponse(ResObj);
						}
					}
					break;
				#endregion
				#region REQ_TYPE.GET_EVENTMAIL_TEST
				case REQ_TYPE.GET_EVENTMAIL_TEST:
					{
						this.m_Messenger.TestEventEmail(ResObj);
					}
					break;
				#endregion
				#region REQ_TYPE.USER_PASSWORD
				case REQ_TYPE.USER_PASSWORD:
					{
						// Only the result code is passed on.
						m_Messenger.OnPasswordChangeResponse(ResObj.m_nResCode);
					}
					break;
				#endregion
				#region REQ_TYPE.DDNS_TEST
				case REQ_TYPE.DDNS_TEST:
					{
						if (ResObj.m_lstData[0].GetType() == typeof(DdnsTest))
							this.m_Messenger.ResDDNSTest((DdnsTest)ResObj.m_lstData[0]);
					}
					break;
				#endregion
				#region REQ_TYPE.REQ_MS
				case REQ_TYPE.REQ_MS:
					// Dispatched on the MediaServerConfig inside the reply, not on the outer
					// subcommand.
					return Response_MediaServer(ResObj);
				#endregion
				#region REQ_TYPE.IMAGE_SETUP
				case REQ_TYPE.IMAGE_SETUP:
				case REQ_TYPE.IMAGE_SETUP_DEFAULT:
				case REQ_TYPE.IMAGE_SETUP_SPECIAL:
				// The preset page's image settings come back under the names it sent; it reads them apart.
				case REQ_TYPE.GET_IMAGE_SETTINGS:
				case REQ_TYPE.SET_IMAGE_SETTINGS:
				case REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS:
				case REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS:
				case REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS:
					{
						this.m_Messenger.ResImageSettings(ResObj);
					}
					break;
				#endregion
				case REQ_TYPE.ENTITY_ADD:
				case REQ_TYPE.ENTITY_UPDATE:
				case REQ_TYPE.ENTITY_DELETE:
				// The event table set (the event page's Apply), or an external event added or deleted,
				// as the system manager has applied it to the DataCenter's table; the event page
				// reads the EventTable from the unit list.
				case REQ_TYPE.EVENT_TABLE:
				case REQ_TYPE.EVENT_TABLE_ADD:
				case REQ_TYPE.EVENT_TABLE_DEL:
					// These replies carry the updated objects to the UI; this case makes no
					// repository change.
					this.m_Messenger.UpdateUnitList(ResObj.m_lstData);
					break;
				case REQ_TYPE.CONFIG_EXT_SET:
				case REQ_TYPE.CONFIG_EXT_GET:
					this.m_Messenger.OnResponse(ResObj);
					break;
				case REQ_TYPE.CHANGE_MG_INFO:
					// The repository applies the media-gateway change before the UI hears of it.
					this.m_Repository.UpdateChangeMGInfo((ChangeMediagatewayInfo)ResObj.m_lstData[0]);
					this.m_Messenger.ResChangeMGInfo(ResObj);
					break;
				case REQ_TYPE.SSL_CREATE_CERT:
					this.m_Messenger.OnResponse(ResObj);
					break;
				case REQ_TYPE.GET_SSL_OPTION:
					this.m_Messenger.ResGetSSLOption(ResObj);
					break;
				case REQ_TYPE.SSL_OPTION:
					this.m_Messenger.OnResponse(ResObj);
					break;
				case REQ_TYPE.FILE_MANAGE:
					{
						// Only a reply whose first file has type SSL_CERT is reported; other file
						// operations are ignored.
						if (ResObj.m_lstData != null && ResObj.m_lstData.Count > 0)
						{
							FileManageCtrl fileManageCtrl = (FileManageCtrl)ResObj.m_lstData[0];
							if (fileManageCtrl.m_lstFile != null && fileManageCtrl.m_lstFile.Count > 0)
							{
								FileManageCtrl.FileItem fileItem = fileManageCtrl.m_lstFile[0];
								if (fileItem.m_nFileType == FILE_TYPE.SSL_CERT)
								{
									this.m_Messenger.ResSSLFileInstall(ResObj);
								}
							}
						}
					}
					break;
				case REQ_TYPE.PANORAMA_GET_ASSIGN:
					// The assignment data is delivered first, then the raw reply.
					this.m_Messenger.GetPanoramaAssignInfo(ResObj);
					this.m_Messenger.OnResponse(ResObj);
					break;
				case REQ_TYPE.PANORAMA_ADD:
				case REQ_TYPE.PANORAMA_UPDATE:
				case REQ_TYPE.PANORAMA_DELETE:
				case REQ_TYPE.PANORAMA_ASSIGN:
				case REQ_TYPE.SV_ADD_CAM_PANO_ASSIGN:
				case REQ_TYPE.SV_REMOVE_CAM_PANO_ASSIGN:
					this.m_Messenger.OnResponse(ResObj);
					break;
				case REQ_TYPE.PANORAMA_LAYOUT:
					this.m_Messenger.OnResponse(ResObj);
					break;
				default:
					break;
			}
			return 0;
		}
	
		public override int OnResponse(RequestObj ResObj)
		{
			// Server replies arrive on a service thread. They are queued onto the dispatcher
			// captured at construction, so Response always runs on that thread and may touch
			// UI-bound state. BeginInvoke does not wait, so the return value says nothing about
			// how the reply was handled. The calls name the priority (Normal, the default): that
			// overload is the one Mono's WindowsBase implements.
			m_mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
			{
				Response(ResObj);

			}));
			return 0;
		}

		/// <summary>
		/// Handles one server event on the dispatcher thread. Unit events update the repository
		/// first and the UI second. Channel events compare each channel's assignment flag with its
		/// status in the repository before the update, to decide which tree entries to add or
		/// remove.
		/// </summary>
		int Event(EventObj EvtObj)
		{
			switch (EvtObj.m_nCommand)
			{
				case EVENT_TYPE.LOGIN:
					{
						// The data must hold a User followed by a UserGroup. After storing them,
						// ShowViewer requests GET ALL to load everything for this login.
						if (EvtObj.m_lstData[0].GetType() == typeof(User))
							m_LoginUser = (User)EvtObj.m_lstData[0];
						if (EvtObj.m_lstData[1].GetType() == typeof(UserGroup))
							m_LoginUserGroup = (UserGroup)EvtObj.m_lstData[1];

						ShowViewer();
					}
					break;
				case EVENT_TYPE.LOGOUT:
					{
						// Queued again even though Event already runs on the dispatcher, so the
						// logout dialogs run after this event has finished.
						m_mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
						{
                            if (EvtObj.m_nResCode == RES_CODE.EXCEED_USER_LICENSE)
                            {
                                m_Messenger.EvtIsInProgressDevOption(false);
                                m_Messenger.OnForceLogoutResponse(EvtObj);
                                m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.CHANGE_LANGUAGE_SETTING);
                            }
                            else
                            {
                                // For other logout reasons, the data is replaced by a User with
                                // empty Guids, named after the first Log's user. With no log or no
                                // user name, the code is changed to AUTHORIZE_EVENT_NOTIFICATION.
                                string _strRemoteUserId = "";
                                if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
                                {
                                    Log _log = (Log)EvtObj.m_lstData[0];
                                    if (_log != null)
                                    {
                                        _strRemoteUserId = _log.m_strUser;
                                    }
                                }
                                if (_strRemoteUserId == "")
                                    EvtObj.m_nResCode = RES_CODE.AUTHORIZE_EVENT_NOTIFICATION;
                                User _user = new User(Guid.Empty, Guid.Empty);
                                _user.m_strUserName = _strRemoteUserId;

                                EvtObj.m_lstData.Clear();
                                EvtObj.m_lstData.Add(_user);

                                m_Messenger.EvtIsInProgressDevOption(false);
                                m_Messenger.OnForceLogoutResponse(EvtObj);
                                m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.CHANGE_LANGUAGE_SETTING);
                            }

						}));
					}
                    break;
                case EVENT_TYPE.DEVICE_AUTO_SCAN:
                    {
                        // Forwarded only when the first item is a DeviceIpScan.
                        if (EvtObj.m_lstData[0].GetType() == typeof(DeviceIpScan))
                            this.m_Messenger.DeviceAutoScan((DeviceIpScan)EvtObj.m_lstData[0]);
                    }
                    break;
                case EVENT_TYPE.UNIT_ADD:
                    {
                        // SYNC and STATUS adds are ignored. UNIT adds are taken only when the
                        // first item is a Recorder with Extension set, and then every item must be
                        // a BaseUnit.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SYNC)
                        {
                            return 0;
                        }

                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.UNIT)
                        {
                            List<BaseUnit> lstExtensionUnits = new List<BaseUnit>();
                            if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
                            {
                                if (EvtObj.m_lstData[0].GetType() == typeof(Recorder))
                                {
                                    Recorder rec = (Recorder)EvtObj.m_lstData[0];
                                    if (rec.Extension)
                                    {
                                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                                        {
                                            BaseUnit unit = (BaseUnit)EvtObj.m_lstData[i];
                                            this.m_Repository.AddChannel(unit);
                                            lstExtensionUnits.Add(this.m_Repository.GetUnit(unit.Uuid));
                                        }
                                        this.m_Messenger.AddUnitList(lstExtensionUnits);
                                    }
                                }
                            }
                            return 0;
                        }

                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.STATUS)
                        {
                            return 0;
                        }

                        // Other adds store units and configs and report the repository's
                        // instances; other item types are skipped.
                        List<BaseObj> lstAdd = new List<BaseObj>();
                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                        {
                            if (EvtObj.m_lstData[i] is BaseUnit)
                            {
                                BaseUnit unit = (BaseUnit)EvtObj.m_lstData[i];
                                this.m_Repository.AddChannel(unit);
                                lstAdd.Add(this.m_Repository.GetUnit(unit.Uuid));
                            }
                            else if (EvtObj.m_lstData[i] is BaseConfig)
                            {
                                BaseConfig config = (BaseConfig)EvtObj.m_lstData[i];
                                this.m_Repository.AddConfiguration(config);
                                lstAdd.Add(this.m_Repository.GetConfig(config.Uuid));
                            }
                        }
                        this.m_Messenger.AddUnitList(lstAdd);
                    }
                    break;
                case EVENT_TYPE.UNIT_UPDATE:
                    {
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.LOGIN_OUT
                            || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.INFO
                            || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.MSUNIT)
                        {
                            // These update subcommands change nothing here.
                            return 0;
                        }

                        List<BaseObj> lstUpdate = new List<BaseObj>();
                        List<BaseObj> lstDelete = new List<BaseObj>();
                        List<BaseObj> lstAdd = new List<BaseObj>();

                        BaseObj obj;
                        Boolean isOnline = false;
                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                        {
                            obj = EvtObj.m_lstData[i];
                            lstUpdate.Add(obj);

                            // Read before UpdateChannels below, so this is the status from before
                            // the event. For channel types, a flagged channel is removed from the
                            // tree, and an unflagged one is re-added if its earlier status was
                            // false. An unflagged camera that was inactive goes to lstAdd.
                            isOnline = this.m_Repository.GetCurrentActivationStatus(obj.Uuid);

                            if (obj is Camera || obj.GetType() == typeof(Sensor) || obj.GetType() == typeof(Relay) || obj.GetType() == typeof(Epos))
                            {
                                Boolean isAssigned = ((((BaseUnit)(BaseChannel)obj).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) != ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER);
                                if (!isAssigned)
                                {
                                    lstDelete.Add(obj);
                                }
                                else
                                {
                                    if (isAssigned != isOnline)
                                    {
                                        lstAdd.Add(obj);
                                    }
                                }
                            }
                        }

                        // Items are split by type for the three repository updates, while the UI's
                        // unit list receives the event's own list.
                        List<BaseObj> lstBaseUnit = lstUpdate.Where(u => u is BaseUnit).ToList();
                        List<BaseObj> lstConfig = lstUpdate.Where(u => u is BaseConfig).ToList();
                        List<BaseObj> lstEntityConfig = lstUpdate.Where(u => u is BaseEntity).ToList();

                        this.m_Repository.UpdateChannels(lstBaseUnit.Cast<BaseUnit>().ToList());
                        this.m_Repository.UpdateConfigurations(lstConfig.Cast<BaseConfig>().ToList());
                        this.m_Repository.UpdateEntities(lstEntityConfig.Cast<BaseEntity>().ToList());

                        this.m_Messenger.UpdateUnitList(EvtObj.m_lstData);
                        // These subcommands also raise the device-event notification. Every update
                        // reaches OnEvent, and deletions are sent before additions.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.UNIT
                            || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CAMERA
                            || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.IO
                            || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.NONE)
                        {
                            this.m_Messenger.UpdateDeviceEvent(EvtObj);
                        }
                        this.m_Messenger.OnEvent(EvtObj);

                        if (lstDelete.Count > 0)
                            this.m_Messenger.DeleteUnitList(lstDelete);

                        List<BaseUnit> lstAddUnits = new List<BaseUnit>();
                        for (int i = 0; i < lstAdd.Count; i++)
                        {
                            BaseUnit unit = (BaseUnit)lstAdd[i];
                            // Added entries are re-read so the UI gets the repository's updated
                            // instances.
                            lstAddUnits.Add(this.m_Repository.GetUnit(unit.Uuid));
                        }
                        if (lstAddUnits.Count > 0)
                        {
                            this.m_Messenger.AddUnitList(lstAddUnits);
                        }
                    }
                    break;
				case EVENT_TYPE.PLAYLIST_VIDEO_LIST:
					{
						// The first item must be a VideoProfile.
						this.m_Messenger.OnEventVideoList((VideoProfile)EvtObj.m_lstData[0]);
					}
					break;
                case EVENT_TYPE.UNIT_DELETE:
                    {
                        // A UNIT delete is applied only when the first item is a recording-server
                        // Recorder, and is otherwise ignored. Other subcommands delete the whole
                        // list.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.UNIT)
                        {
                            if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
                            {
                                if (EvtObj.m_lstData[0].GetType() == typeof(Recorder))
                                {
                                    Recorder rec = (Recorder)EvtObj.m_lstData[0];
                                    if (rec.RecorderType == RECORDER_TYPE.RECORDINGSERVER)
                                    {
                                        this.m_Repository.DeleteObjectList(EvtObj.m_lstData);
                                        this.m_Messenger.DeleteUnitList(EvtObj.m_lstData);
                                    }
                                }
                            }
                            return 0;
                        }
                        this.m_Repository.DeleteObjectList(EvtObj.m_lstData);
                        this.m_Messenger.DeleteUnitList(EvtObj.m_lstData);
                    }
                    break;
                case EVENT_TYPE.UNIT_STATUS_UPDATE:
                    {
                        List<BaseUnit> lstUpdate = new List<BaseUnit>();
                        List<BaseObj> lstDelete = new List<BaseObj>();
                        List<BaseObj> lstAdd = new List<BaseObj>();

                        BaseUnit unit;
                        Boolean isOnline = false;
                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                        {
                            // Every item must be a BaseUnit. Only changes count. A flagged channel
                            // that was active goes to lstDelete, and an unflagged one that was
                            // inactive goes to lstAdd. A channel whose flag agrees with its
                            // earlier status goes to neither.
                            unit = (BaseUnit)EvtObj.m_lstData[i];
                            lstUpdate.Add(unit);

                            isOnline = this.m_Repository.GetCurrentActivationStatus(unit.Uuid);

                            if (unit is Camera || unit.GetType() == typeof(Sensor) || unit.GetType() == typeof(Relay) || unit.GetType() == typeof(Epos))
                            {
                                Boolean isAssigned = ((((BaseUnit)(BaseChannel)unit).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) != ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER);
                                if (isAssigned != isOnline)
                                {
                                    if (!isAssigned)
                                    {
                                        lstDelete.Add(unit);
                                    }
                                    else
                                    {
                                        lstAdd.Add(unit);
                                    }
                                }
                            }
                        }

                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.STATUS)
                        {
                            // STATUS events update the status fields and then the channels; other
                            // subcommands update the channels only.
                            this.m_Repository.UpdateStatusObjects(lstUpdate);
                            this.m_Repository.UpdateChannels(lstUpdate);
                        }
                        else
                        {
                            this.m_Repository.UpdateChannels(lstUpdate);
                        }

                        this.m_Messenger.UpdateUnitList(lstUpdate);
                        this.m_Messenger.OnEvent(EvtObj);
                        // Besides the generic event, the device-connection view is told about the
                        // whole event.
                        this.m_Messenger.UpdateDeviceConnect(EvtObj);

                        if (lstDelete.Count > 0)
                            this.m_Messenger.DeleteUnitList(lstDelete);

                        List<BaseUnit> lstAddUnits = new List<BaseUnit>();
                        for (int i = 0; i < lstAdd.Count; i++)
                        {
                            BaseUnit addUnit = (BaseUnit)lstAdd[i];
                            lstAddUnits.Add(this.m_Repository.GetUnit(addUnit.Uuid));
                        }
                        if (lstAddUnits.Count > 0)
                        {
                            List<BaseUnit> lstAssignedUnits = new List<BaseUnit>();
                            // Re-read entries can be null, and the repository's instance is
                            // checked for the flag again, since that instance is what gets
                            // reported.
                            lstAssignedUnits = lstAddUnits.FindAll(delegate(BaseUnit u)
                            {
                                if (u == null)
                                {
                                    return false;
                                }

                                if (u is Camera || u.GetType() == typeof(Sensor) || u.GetType() == typeof(Relay) || u.GetType() == typeof(Epos))
                                {
                                    if ((((BaseUnit)(BaseChannel)u).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) != ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                                        return true;
                                }
                                return false;
                            });

                            if (lstAssignedUnits.Count > 0)
                            {
                                this.m_Messenger.AddUnitList(lstAssignedUnits);
                            }
                        }
                        // Online media servers among the event's units are asked for their object
                        // lists.
                        this.ReqMediaServerInfoList(EvtObj.m_lstData);
                    }
                    break;
                case EVENT_TYPE.UNIT_UPDATE_INFO:
                    {
                        List<BaseUnit> lstUnits = new List<BaseUnit>();
                        // Every item must be a BaseUnit, because foreach casts each one. STATUS
                        // events update only the status fields.
                        foreach (BaseUnit u in EvtObj.m_lstData)
                        {
                            lstUnits.Add((BaseUnit)u);
                        }
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.STATUS)
                        {
                            this.m_Repository.UpdateStatusObjects(lstUnits);
                        }
                        else
                        {
                            this.m_Repository.UpdateChannels(lstUnits);
                        }
                        this.m_Messenger.UpdateUnitList(lstUnits);
                        this.m_Messenger.OnEvent(EvtObj);
                    }
                    break;
				case EVENT_TYPE.DEVICE_IP_INSTALL:
					{
						this.m_Messenger.EvtDeviceIPInstall(EvtObj);
					}
					break;
				case EVENT_TYPE.PTZ_CONTROL:
					{
						this.m_Messenger.OnPTZControlEvent(EvtObj);
					}
					break;

				#region EVENT_TYPE.SYSTEM_ERROR
				case EVENT_TYPE.SYSTEM_ERROR:
					{
						if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.UNAUTHORIZED)
						{
							// Deferred like the logout event. A running upgrade changes the
							// message to UPGRADE_FAIL_CANCEL, while the window close uses
							// UNAUTHORIZED either way.
							m_mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
							{
                                if(isSWUpgragde())//SW업데이트 중 삭제됨에 대한 정보 메시지
                                {
                                    this.m_Messenger.OnLogoutResponse(RES_CODE.UPGRADE_FAIL_CANCEL);
                                }
                                else
                                {
								    this.m_Messenger.OnLogoutResponse(RES_CODE.UNAUTHORIZED);
                                }
								this.m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.UNAUTHORIZED);
							}));
						}
					}
					break;
				#endregion
				#region EVENT_TYPE.MEDIA_GATEWAY
				case EVENT_TYPE.MEDIA_GATEWAY:
					return Event_MediaServer(EvtObj);
				#endregion
				case EVENT_TYPE.NOTIFY_STORAGE_USED:
					{
						// Storage-use notices only end the loading indicator.
						this.m_Messenger.DoLoading(false);
					}
					break;
				case EVENT_TYPE.DDNS_TEST:
					{
						// The first item must be a DdnsTest.
						this.m_Messenger.EvtDDNSTest((DdnsTest)EvtObj.m_lstData[0]);
					}
					break;
				case EVENT_TYPE.NOTIFY:
					{
						// 라이선스 관련 Evt
						m_Messenger.OnEvent(EvtObj);
					}
					break;
				default:
					break;
			}
			return 0;
		}

        /// <summary>
        /// The same hand-off as OnResponse: the event is queued to the dispatcher and 0 is returned
        /// at once, before it is handled.
        /// </summary>
        public override int OnEvent(EventObj EvtObj)
		{
			m_mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
			{
				this.Event(EvtObj);

			}));
			return 0;
		}

		// SW Upgrade 진행 중 인지 체크
		private Boolean isSWUpgragde()
		{
			// Read only by the UNAUTHORIZED system-error branch.
			return m_bSWUpgading;
		}


		/// <summary>
		/// Sends GET ALL directly through RequestEx, bypassing Request, which would answer GET ALL
		/// with 0 and send nothing. Response's GET/ALL case handles the reply.
		/// </summary>
		public int ShowViewer()
		{
			RequestObj ReqObj = new RequestObj();
			ReqObj.m_nCommand = REQ_TYPE.GET;
			ReqObj.m_nSubCommand = SUB_REQ_TYPE.ALL;

			RequestEx(ref ReqObj, MAN_TYPE.CONN);

			return 0;
		}

		public Boolean IsDuplicateUserID(string strUserID)
		{
			return m_Repository.IsDuplicateUserID(strUserID);
		}


		/// <summary>
		/// Like the other lookups here, this reads the repository as it stood after the last reply
		/// or event handled on the dispatcher.
		/// </summary>
		public BaseUnit GetUnitWithUID(Guid nUID)
		{
			return this.m_Repository.GetUnitWithUID(nUID);
		}

		public BaseConfig GetConfigWithUID(Guid uuid)
		{
			return this.m_Repository.GetConfigWithUID(uuid);
		}

		public BaseEntity GetEntityWithGuid(Guid nUID)
		{
			return this.m_Repository.GetEntityWithGuid(nUID);
		}

		public Guid GetAlwaysScheduleUID()
		{
			return this.m_Repository.GetAlwaysScheduleUID();
		}

		public String GetNewName(BaseObj NewObj)
		{
			return this.m_Repository.GetNewName(NewObj);
		}

		public String GetChildNewName(BaseUnit parentObj, BaseUnit childObj)
		{
			return m_Repository.GetChildNewName(parentObj, childObj);
		}

		public int GetMGCnt()
		{
			return this.m_Repository.GetMGCnt();
		}

		public List<BaseUnit> GetUnitWithSubUnits(Guid guid)
		{
			return this.m_Repository.GetUnitWithSubUnits(guid);
		}

		public BaseConfig GetSystemInfo()
		{
			return this.m_Repository.GetSystemInfo();
		}

		public void OnAutoScanEvent(uint nType, Object[] items)
		{
			this.m_Messenger.OnAutoScanEvent(items);
		}

		public User GetLoginUser()
		{
			// Both login getters return null until a LOGIN event supplies the values.
			return m_LoginUser;
		}
		public UserGroup GetLoginUserGroup()
		{
			return m_LoginUserGroup;
		}

		/// <summary>
		/// A vendor is supported when the fixed HKLM key exists and has a subkey whose name equals
		/// vendor exactly; the == comparison is ordinal and case-sensitive. A missing key gives
		/// false. The key is opened read-only.
		/// </summary>
		public Boolean GetSupportVendor(string vendor)
		{
			RegistryKey vendorKey;
			string path = @"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor";

			vendorKey = Registry.LocalMachine.OpenSubKey(path, false);
			if (vendorKey == null)
				return false;

			string[] strlist = vendorKey.GetSubKeyNames();

			foreach (string v in strlist)
			{
				if (v == vendor)
					return true;
			}
			return false;
		}

		#region []Login information
		private void SetLoginInfo(Message message)
		{
			// A payload that is not a LogInInfo is passed to SaveLoginInfo as null.
			LogInInfo info = message.Payload as LogInInfo;
			m_Repository.SaveLoginInfo(info);
		}

		public LogInInfo GetLoginInfo()
		{
			LogInInfo info = this.m_Repository.GetLoginInfo();
			return info;
		}
		#endregion

		#region []Media Server
		/// <summary>
		/// Returns the cached lists for one server, as filled by MS_GET_MEDIASERVER replies and
		/// updated by camera-list events.
		/// </summary>
		public List<ObjectList> GetMSObjectList(Guid msUID)
		{
			return m_Repository.GetMediaSeverInfo(msUID);
		}


		/// <summary>
		/// For each item the repository knows as an online media-server Recorder, asks that server
		/// for its object list, one request per server. The reply goes through Response_MediaServer
		/// to AddMsObject. Non-units and other units are skipped.
		/// </summary>
		private void ReqMediaServerInfoList(List<BaseObj> lstData)
		{
			foreach (var k in lstData)
			{
				if (k is BaseUnit && this.IsConnectedMediaServer(((BaseUnit)k).Uuid))
				{
					MediaServerConfig msConfig = new MediaServerConfig();
					msConfig.Uuid = ((Recorder)k).Uuid;

					msConfig.m_nMsCommand = (uint)MediaServerConfig.CommandType.MS_GET_INFO;
					msConfig.m_nMsSubCommand = (uint)MediaServerConfig.SUB_COMMAND.MS_GET_MEDIASERVER;

					// Sent as REQ_MS with the config as the only item; Request forwards it
					// unchanged, and this subcommand does not set the upgrade flag.
					this.RequestCall(REQ_TYPE.REQ_MS, SUB_REQ_TYPE.MEDIASERVER_INFO_LIST,
					new List<BaseObj> { msConfig });
				}
			}
		}
		/// <summary>
		/// True only for a cached unit of exact type Recorder whose RecorderType is XNS_MEDIASERVER
		/// and whose Status is ONLINE. An unknown Guid gives false.
		/// </summary>
		public Boolean IsConnectedMediaServer(Guid guid)
		{
			BaseUnit unit = this.GetUnitWithUID(guid);
			if (unit == null)
				return false;

			if (unit.GetType() == typeof(Recorder))
			{
				if (((Recorder)unit).RecorderType == RECORDER_TYPE.XNS_MEDIASERVER)
				{
					if (((Recorder)unit).Status == ENTITY_STATUS.ONLINE)
					{
						return true;
					}
				}
			}

			return false;
		}

		public Boolean IsParentMediaServer(Guid guid)
		{
			// Same test as IsConnectedMediaServer without the status check, so an offline media
			// server still counts.
			BaseUnit unit = this.GetUnitWithUID(guid);

			if (unit != null)
				if (unit.GetType() == typeof(Recorder))
					return ((Recorder)unit).RecorderType == RECORDER_TYPE.XNS_MEDIASERVER;

			return false;
		}

		/// <summary>
		/// Defaults to true: only a cached Recorder that is not a configurable XNS media server
		/// gives false. An unknown Guid or a Camera gives true, and an XNS_MEDIASERVER with
		/// Configurable false gives false.
		/// </summary>
		public Boolean IsParentRecordingServerConfigurable(Guid guid)
		{
			BaseUnit unit = this.GetUnitWithUID(guid);

			if (unit != null)
				if (unit.GetType() == typeof(Recorder))
					return ((Recorder)unit).RecorderType == RECORDER_TYPE.XNS_MEDIASERVER
						&& ((Recorder)unit).Configurable;

			return true;
		}

		public Boolean IsDuplicatedDevice(Recorder device)
		{
			return m_Repository.IsDuplicatedDevice(device);
		}

		public Boolean IsDuplicatedCamera(Camera camera)
		{
			return m_Repository.IsDuplicatedCamera(camera);
		}



		public BaseUnit GetPanoramaDevice()
		{
			return m_Repository.GetPanoramaDevice();
		}
		#endregion

		#region Media Gateway
		/// <summary>
		/// Media-gateway events push recording-server changes. Only MS_UPDATE_DB events for camera
		/// lists, disk lists with SMART info and record info are handled, each stored in the
		/// repository and then reported. Any other command, or an empty list, is ignored.
		/// </summary>
		int Event_MediaServer(EventObj EvtObj)
		{
			if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
			{
				// The first item must be a MediaServerConfig.
				MediaServerConfig _eventObj = (MediaServerConfig)EvtObj.m_lstData[0];

				if (_eventObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_UPDATE_DB)
				{
					if (_eventObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_eventObj.m_strXmlData);
						// The server's Uuid is written into DbGuid, so the stored list names its
						// own server.
						data.DbGuid = _eventObj.Uuid.ToString();

						this.m_Repository.UpdateMsObj(_eventObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST, data);

						this.m_Messenger.EventOfMsCamInfo(data);
					}
					else if (_eventObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_GET_DISK_WITH_SMARTINFO)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_eventObj.m_strXmlData);
						data.DbGuid = _eventObj.Uuid.ToString();

						DiskInfoList diskInfo = new DiskInfoList();
						diskInfo.DbParentGuid = _eventObj.Uuid.ToString();
						// The disks are copied into an array of the same length, so three disks
						// give a three-entry DiskInfo[] stored for that server. The UI receives
						// the whole ObjectList.
						diskInfo.DiskInfo = new DiskInfo[data.DiskInfo.Count()];
						for (int i = 0; i < diskInfo.DiskInfo.Count(); i++)
						{
							diskInfo.DiskInfo[i] = data.DiskInfo[i];
						}
						this.m_Repository.UpdateMsDiskListInfo(_eventObj.Uuid, diskInfo);
						this.m_Messenger.EventOfRsDiskInfo(data);
					}

					else if (_eventObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_RECORD_INFO)
					{
						RecordInfo data = new RecordInfo();
						data = XMLSerializeManager.DeserializeObject<RecordInfo>(_eventObj.m_strXmlData);
						// Record info from an event is stored before it is reported, unlike the
						// reply path.
						this.m_Repository.UpdateRecordInfo(_eventObj.Uuid, data);
						this.m_Messenger.EventMediaServerRecordInfo(data);
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Handles REQ_MS replies by the inner MediaServerConfig command pair. A failed reply
		/// returns SYSTEM_ERROR with no UI notice, unless its outer subcommand is in the list
		/// below; those continue, so their pages receive the failure code.
		/// </summary>
		int Response_MediaServer(RequestObj ResObj)
		{
            // SUCCESS and RECORDINGSERVER_LOGIN_FAIL_FROM_ERR both pass this check. A failed
            // MEDIASERVER_ADD_CAM still reaches the MS_ADD_CAMERA branch, which skips the
            // repository but passes the code to OnUpdateMSCameraInfo.
            if (ResObj.m_nResCode != RES_CODE.SUCCESS
                 && ResObj.m_nResCode != RES_CODE.RECORDINGSERVER_LOGIN_FAIL_FROM_ERR
                 )
            {
                if (ResObj.m_nSubCommand != SUB_REQ_TYPE.MEDIASERVER_DBCFG
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.MEDIASERVER_DB_PARTITION
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.MEDIASERVER_DISK_LIST
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.MEDIASERVER_SW_INFO
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.MEDIASERVER_DELETE_CAM_DB
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.MEDIASERVER_ADD_CAM
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.SET_RECORDING_ARB_CONFIG
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.LIVE_PLAY
                    && ResObj.m_nSubCommand != SUB_REQ_TYPE.IFRAME_PLAY
                )
                {
                    return (int)RES_CODE.SYSTEM_ERROR;
                }
            }

			if (ResObj.m_lstData != null && ResObj.m_lstData.Count > 0)
			{
				// The first item must be a MediaServerConfig, and its command pair picks the
				// branch.
				MediaServerConfig _configObj = (MediaServerConfig)ResObj.m_lstData[0];

				if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_GET_INFO)
				{
					if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_GET_MEDIASERVER)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						// Stored only, with no UI notice; GET/MEDIASERVER_INFO later reads these
						// lists from the repository.
						this.m_Repository.AddMsObject(_configObj.Uuid, data);
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_DISK_INFO)
					{
						DiskInfoList data = new DiskInfoList();
						data = XMLSerializeManager.DeserializeObject<DiskInfoList>(_configObj.m_strXmlData);
						// The disk list is stored for its server before the UI gets it.
						this.m_Repository.UpdateMsDiskListInfo(_configObj.Uuid, data);
						this.m_Messenger.GetMediaServerDiskInfo(data);
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_RECORD_INFO)
					{
						RecordInfo data = new RecordInfo();
						data = XMLSerializeManager.DeserializeObject<RecordInfo>(_configObj.m_strXmlData);
						// Record info from a GET reply is only reported, not stored.
						this.m_Messenger.GetMediaServerRecordInfo(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						// Camera lists and device camera lists are stored under their own
						// subcommand, so one does not overwrite the other.
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST, data);

						this.m_Messenger.GetMediaServerCameraList(data);

					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_DEVICE_CAMERA_LIST)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_DEVICE_CAMERA_LIST, data);

						this.m_Messenger.GetMediaServerCameraList(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_GET_SYSTEM_SETTING)
					{
						SystemSettingInfo data = new SystemSettingInfo();
						data = XMLSerializeManager.DeserializeObject<SystemSettingInfo>(_configObj.m_strXmlData);
						// System settings and the record profile below come back deserialized;
						// only the profile is stored.
						this.m_Messenger.GetMSSystemSetting(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_GET_RECORD_PROFILE)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_GET_RECORD_PROFILE, data);

						this.m_Messenger.GetMSRecProfile(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_SECURITY)
					{
                        ObjectList data = new ObjectList();
                        data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
                        data.DbGuid = _configObj.Uuid.ToString();

                        // SSL options are stored for the server, then reported; the update branch
                        // below does the same.
                        this.m_Repository.UpdateRecordingServerSSLOption(_configObj.Uuid, data);

                        this.m_Messenger.UpdateRecordingServerSSLoption(data);
                    }

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						// Archiving schedules are passed to the UI without being stored; the add,
						// update and delete branches do the same.
						this.m_Messenger.GetArchivingSchedule(data);
					}
				}
				else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_ADD_DB)
				{
					if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						// Cameras added to the database are stored without a UI notice.
						this.m_Repository.AddMsCamera(_configObj.Uuid, data);
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						this.m_Messenger.AddArchivingSchedule(data);
					}
				}
				else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_UPDATE_DB)
				{
					if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_UPDATE_BACKUP)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						if (data.DiskInfo != null)
						{
							// Each disk is stored and reported one at a time. Record infos are
							// only reported.
							for (int i = 0; i < data.DiskInfo.Length; i++)
							{
								this.m_Repository.UpdateMsDiskInfo(_configObj.Uuid, data.DiskInfo[i]);
								this.m_Messenger.OnUpdateRSDiskInfo(data.DiskInfo[i]);
							}
						}

						if (data.RecordInfo != null)
						{
							for (int i = 0; i < data.RecordInfo.Length; i++)
							{
								this.m_Messenger.GetMediaServerRecordInfo(data.RecordInfo[i]);
							}
						}
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_DISK_INFO)
					{
						DiskInfo data = new DiskInfo();
						data = XMLSerializeManager.DeserializeObject<DiskInfo>(_configObj.m_strXmlData);
						// A single updated disk is stored and then reported.
						this.m_Repository.UpdateMsDiskInfo(_configObj.Uuid, data);
						this.m_Messenger.OnUpdateRSDiskInfo(data);
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_RECORD_INFO)
					{
						RecordInfo data = new RecordInfo();
						data = XMLSerializeManager.DeserializeObject<RecordInfo>(_configObj.m_strXmlData);
						this.m_Messenger.GetMediaServerRecordInfo(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						// Camera lists from an update reply are stored and reported as a GET reply
						// would be.
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST, data);
						this.m_Messenger.GetMediaServerCameraList(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_DEVICE_CAMERA_LIST)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_DEVICE_CAMERA_LIST, data);
						this.m_Messenger.GetMediaServerCameraList(data);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_ADD_CAMERA)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						if (ResObj.m_nResCode == RES_CODE.SUCCESS
							|| ResObj.m_nResCode == RES_CODE.RECORDINGSERVER_LOGIN_FAIL_FROM_ERR)
						{
							this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_ADD_CAMERA, data);
						}

						this.m_Messenger.OnUpdateMSCameraInfo(data, ResObj.m_nResCode);
						// The camera setup page's Apply waits for the result code itself.
						if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SET_RECORDING_ARB_CONFIG)
							this.m_Messenger.OnResponse(ResObj.m_nResCode);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_DEL_CAMERA)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_DEL_CAMERA, data);

						this.m_Messenger.OnUpdateMSCameraInfo(data, ResObj.m_nResCode);
						// Camera deletions are stored whatever the code. The page's OnResponse
						// fires only on success or login-fail.
						if (ResObj.m_nResCode == RES_CODE.RECORDINGSERVER_LOGIN_FAIL_FROM_ERR
							|| ResObj.m_nResCode == RES_CODE.SUCCESS)
						{
							this.m_Messenger.OnResponse(ResObj.m_nResCode);
						}
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_UPDATE_CAMERA)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						// Camera updates are stored and reported whatever the result code.
						this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_UPDATE_CAMERA, data);

						this.m_Messenger.OnUpdateMSCameraInfo(data, ResObj.m_nResCode);
					}
					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_DEL_CAMERA_DBDEL)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();
						// Database deletes touch the repository only on SUCCESS, but the page is
						// told in every case.
						if (ResObj.m_nResCode == RES_CODE.SUCCESS)
						{
							this.m_Repository.UpdateMsObj(_configObj.Uuid, (uint)MediaServerConfig.SUB_COMMAND.MS_DEL_CAMERA_DBDEL, data);
						}

						this.m_Messenger.OnUpdateMSCameraInfo(data, ResObj.m_nResCode);
					}

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_SECURITY)
					{
                        ObjectList data = new ObjectList();
                        data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
                        data.DbGuid = _configObj.Uuid.ToString();

                        this.m_Repository.UpdateRecordingServerSSLOption(_configObj.Uuid, data);
                        this.m_Messenger.UpdateRecordingServerSSLoption(data);
                    }

					else if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						this.m_Messenger.UpdateArchivingSchedule(data);
					}
				}

				else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_DELETE_DB)
				{
					if (_configObj.m_nMsSubCommand == (uint)MediaServerConfig.SUB_COMMAND.MS_ARCHIVING)
					{
						ObjectList data = new ObjectList();
						data = XMLSerializeManager.DeserializeObject<ObjectList>(_configObj.m_strXmlData);
						data.DbGuid = _configObj.Uuid.ToString();

						this.m_Messenger.DeleteArchivingSchedule(data);
					}
				}
                else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_INIT)
                {
                    // Init, export and import results are passed on as raw replies.
                    this.m_Messenger.ResConfigMSInit(ResObj);
                }
                else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_EXPORT)
                {
                    this.m_Messenger.ResConfigMSExport(ResObj);
                }
                else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_IMPORT)
                {
                    this.m_Messenger.ResConfigMSImport(ResObj);
                }
                else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_EXPORT_SYSLOG)
                {
                    // Syslog export and import reuse the configuration export and import handlers.
                    this.m_Messenger.ResConfigMSExport(ResObj);
                }

				else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_IMPORT_SYSLOG)
				{
					this.m_Messenger.ResConfigMSImport(ResObj);
				}

				else if (_configObj.m_nMsCommand == (uint)MediaServerConfig.CommandType.MS_UPGRADE)
				{
                    // Same upgrade-flag rule as UPGRADE_DEVICE replies: any code other than
                    // UPGRADE_IMAGE_COMPLETED clears it.
                    if (ResObj.m_nResCode != RES_CODE.UPGRADE_IMAGE_COMPLETED)
                        m_bSWUpgading = false;
                    this.m_Messenger.ResConfigMSSWUpgrade(ResObj);
				}

			}
			return 0;
		}
		#endregion
	}
}
