/*
 * Main builds a Client whose local DB holds two layouts, fills the shared device table with two
 * recorders and their units, and prints it. It then starts the form's message loop on the main
 * thread, while a background thread reads standard input and hands each line to Execute on that
 * thread through Invoke. Execute splits a line into names, uuids and key=value pairs. Requests get
 * their data from RequestData and Objects and are sent by a ViewerMan. Events are built in Raise,
 * which first updates the device table and the server store, then delivers the event through the
 * peer's sink. When input ends, the client is disposed on the UI thread and the loop exits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClientPeers;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;

namespace SystemManExample
{
    /// <summary>
    /// The client's system manager (006) run as a client program (model CC) runs it, with the
    /// stand-ins of stubs/ClientPeers on its ports (Client). SystemMan is a hidden form: the lines of
    /// standard input are carried out one at a time on its UI thread, until input ends:
    ///   COMMAND SUB_COMMAND [uuid ...] key=value ...
    ///       a request (names as in REQ_TYPE and SUB_REQ_TYPE) sent by UI_MAN, or by the UI manager
    ///       from=MAN_TYPE; its data is made from the command, the uuids and the keys (below)
    ///   RAISE MAN_TYPE EVENT_TYPE [SUB_EVENT_TYPE] [uuid ...] key=value ...
    ///       an event of the management server (DATABASE) or of a device (MAN_SEC, SVR_EVENT,
    ///       MAN_TYPE_NETWORK, DEVICE_MAN), sent through that port
    ///   FRAMES [n]       every open device stream sends n frames; the frames each viewer got
    ///   STATE [uuid ...|LOG_TYPE]   SystemMan's status and what its DataCenter holds
    ///   DEVICES          what the devices hold;  SERVER   what the management server holds
    /// Keys: type= (User, UserGroup, Layout, SystemInfo, Recorder, Camera, Relay: an object of that
    /// class for each uuid, with name=, parent=, status= (ENTITY_STATUS), password=), id= and
    /// password= (LOGIN, UI_UNLOCK), media= and stream= (MEDIA_OPEN, MEDIA_CLOSE, SEARCH_AUTHORITY,
    /// QUERY_HIS_PLAY_*), cmd= and action= (PTZ_CONTROL), zoom= (IMAGEFOCUSING_CONTROL), status=
    /// (ALARM_OUT), man= and show= (SHOW_VIEWER), log=, msg= and src= (INSERT_LOG), log= and desc=
    /// (EVENT_TABLE*), file= (CONFIG_EXPORT, CONFIG_IMPORT), gw= (EVT_CHANGE_MEDIA_GATEWAY), param=.
    /// Every request, answer and event that reaches the viewer side is printed.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// MG1 is the parent of both recorders, and Raise writes it as the old gateway of every
        /// device in an EVT_CHANGE_MEDIA_GATEWAY event.
        /// </summary>
        static readonly Guid MG1 = new Guid("11111111-0000-0000-0000-000000000001");
        static Client s_Client;

        /// <summary>
        /// WinForms needs a single-threaded apartment on the thread that runs Application.Run and
        /// owns SystemMan's form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The log is set before the Client is built, so the prints made while SystemMan starts
            // its service also reach the console.
            Client.s_Log = Console.Out;
            Console.WriteLine("Local DB: two layouts; starting the client (model CC)");
            // Both layouts go into the ServerStore's local-DB config list through Client's params
            // constructor.
            s_Client = new Client(new Layout(new Guid("66666666-0000-0000-0000-000000000001"), Guid.Empty) { Name = "Lobby" },
                new Layout(new Guid("66666666-0000-0000-0000-000000000002"), Guid.Empty) { Name = "Parking" });

            // The network: recorders REC1 (CAM1, CAM2, RELAY1) and REC2 (CAM3) on media gateway MG1.
            Guid REC1 = new Guid("22222222-0000-0000-0000-000000000001");
            Guid REC2 = new Guid("22222222-0000-0000-0000-000000000002");
            // Every camera gets this pair of flags, and Objects copies it onto any object rebuilt
            // later for the same uuid.
            ENTITY_CAPABILITY nLive = ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY | ENTITY_CAPABILITY.UCAP_LIVE;
            Recorder rec1 = new Recorder(REC1, MG1, RECORDER_TYPE.RECORDER) { Name = "REC1" };
            Recorder rec2 = new Recorder(REC2, MG1, RECORDER_TYPE.RECORDER) { Name = "REC2" };
            rec1.NetInfo.SetAddress(ADDRESS_TYPE.TCP, "127.0.0.1");
            rec1.NetInfo.SetPort(ADDRESS_TYPE.TCP, 4521);
            rec2.NetInfo.SetAddress(ADDRESS_TYPE.TCP, "127.0.0.1");
            rec2.NetInfo.SetPort(ADDRESS_TYPE.TCP, 4522);
            s_Client.m_Devices.Add(rec1);
            s_Client.m_Devices.Add(new Camera(new Guid("33333333-0000-0000-0000-000000000001"), REC1) { Name = "CAM1", Capability = nLive });
            s_Client.m_Devices.Add(new Camera(new Guid("33333333-0000-0000-0000-000000000002"), REC1) { Name = "CAM2", Capability = nLive });
            s_Client.m_Devices.Add(new Relay(new Guid("44444444-0000-0000-0000-000000000001"), REC1) { Name = "RELAY1" });
            s_Client.m_Devices.Add(rec2);
            s_Client.m_Devices.Add(new Camera(new Guid("33333333-0000-0000-0000-000000000003"), REC2) { Name = "CAM3", Capability = nLive });
            // The units are added first and only then all set to CONNECTED, recorders and the
            // relay included, so DEVICES shows them connected.
            foreach (BaseUnit unit in s_Client.m_Devices.m_dicUnit.Values)
                unit.Status = ENTITY_STATUS.CONNECTED;
            // This call runs on the main thread before the message loop starts; Execute itself has
            // no thread check.
            Execute("DEVICES");

            // The form's handle makes its UI thread; answers from other threads queue there.
            IntPtr hWnd = s_Client.m_Sys.Handle;
            // Invoke needs the handle read just above, or it throws. It blocks until Execute
            // returns, so lines run one at a time and in input order. IsBackground stops the
            // thread from keeping the process alive.
            Thread reader = new Thread(() =>
            {
                string strLine;
                // ReadLine returns null only at end of input. Capturing strLine in the lambda is
                // sound here because Invoke finishes before the next read overwrites it.
                while ((strLine = Console.ReadLine()) != null)
                    s_Client.m_Sys.Invoke((Action)(() => Execute(strLine)));
                // Disposing on the UI thread stops and releases SystemMan there. ExitThread then
                // ends Application.Run, so Main returns.
                s_Client.m_Sys.Invoke((Action)(() =>
                {
                    s_Client.Dispose();
                    Application.ExitThread();
                }));
            }) { IsBackground = true };
            reader.Start();
            // No form is passed, so the loop runs until ExitThread, and every Invoke'd line
            // executes here.
            Application.Run();
        }

        static void Execute(string strLine)
        {
            // Words are split only on spaces, so a value cannot hold a space: msg=door open gives
            // msg=door plus the name open.
            string[] arrWord = strLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line is skipped without being echoed.
            if (arrWord.Length == 0)
                return;
            Console.WriteLine("> " + strLine);
            List<string> lstName = new List<string>();
            List<Guid> lstTarget = new List<Guid>();
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            // A word holding '=' is split at its first '=' only, so desc=a=b sets desc to a=b. A
            // repeated key keeps its last value. Other words become uuids when they parse as Guids
            // and names otherwise, keeping their order.
            foreach (string strWord in arrWord.Skip(1))
            {
                Guid uuid;
                string[] arrPair = strWord.Split(new[] { '=' }, 2);
                if (arrPair.Length == 2)
                    dicParam[arrPair[0]] = arrPair[1];
                else if (Guid.TryParse(strWord, out uuid))
                    lstTarget.Add(uuid);
                else
                    lstName.Add(strWord);
            }
            // Callers pass null as the default to test whether a key was given at all.
            Func<string, string, string> Param = (strName, strDefault) => dicParam.ContainsKey(strName) ? dicParam[strName] : strDefault;

            // A missing name (index out of range), an unknown enum name, a bad number or an
            // unknown port throws here and is printed. The reader loop then goes on with the next
            // line.
            try
            {
                switch (arrWord[0])
                {
                    case "FRAMES":
                        // Without a count one round is pushed; a non-numeric count throws and is
                        // reported.
                        Frames(lstName.Count > 0 ? int.Parse(lstName[0]) : 1);
                        break;
                    case "STATE":
                        State(lstTarget, lstName);
                        break;
                    case "DEVICES":
                        Devices();
                        break;
                    case "SERVER":
                        Server();
                        break;
                    case "RAISE":
                        // RAISE needs at least two names, port and event type. A third, if
                        // present, is the sub-event, otherwise NONE.
                        Raise(Parse<MAN_TYPE>(lstName[0]), Parse<EVENT_TYPE>(lstName[1]), lstName.Count > 2 ? Parse<SUB_EVENT_TYPE>(lstName[2]) : SUB_EVENT_TYPE.NONE, lstTarget, Param);
                        break;
                    default:
                        // Any other first word must be a REQ_TYPE name, and the first remaining
                        // name, if any, is the sub-command.
                        RequestObj ReqObj = new RequestObj(Parse<REQ_TYPE>(arrWord[0]), lstName.Count > 0 ? Parse<SUB_REQ_TYPE>(lstName[0]) : SUB_REQ_TYPE.NONE);
                        ReqObj.m_nParam = int.Parse(Param("param", "0"));
                        // Without src= the name NONE is parsed, so MAN_TYPE must define it.
                        ReqObj.m_nRdSrcMan = Parse<MAN_TYPE>(Param("src", "NONE"));
                        ReqObj.m_lstData.AddRange(RequestData(ReqObj.m_nCommand, lstTarget, Param));
                        // Client.UI reuses the ViewerMan already behind that type's sink. The
                        // first request from a new from= type joins a new ViewerMan to SystemMan.
                        s_Client.UI(Parse<MAN_TYPE>(Param("from", "UI_MAN"))).Send(ReqObj);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot do '{0}': {1}", strLine, ex.Message);
            }
        }

        /// <summary>
        /// The request's data: one object for each uuid (or one without), of the command's class.
        /// </summary>
        static IEnumerable<BaseObj> RequestData(REQ_TYPE nCommand, List<Guid> lstTarget, Func<string, string, string> Param)
        {
            // With no uuid given, the per-uuid commands still get one object, with an empty uuid:
            // MEDIA_OPEN NONE media=3 sends one MediaReq for media 3.
            List<Guid> lstUuid = lstTarget.Count > 0 ? lstTarget : new List<Guid> { Guid.Empty };
            switch (nCommand)
            {
                case REQ_TYPE.LOGIN:
                case REQ_TYPE.UI_UNLOCK:
                    // Uuids are ignored and exactly one LogInInfo is sent; the password is empty
                    // unless password= is given.
                    return new[] { new LogInInfo { m_strID = Param("id", "admin"), m_strPassword = Param("password", "") } };
                case REQ_TYPE.MEDIA_OPEN:
                case REQ_TYPE.MEDIA_CLOSE:
                    // Select is lazy, but AddRange in Execute enumerates it at once, so a bad
                    // media= or stream= throws inside Execute's try.
                    return lstUuid.Select(uuid => new MediaReq { Uuid = uuid, m_nMediaID = uint.Parse(Param("media", "0")), m_nStreamType = Parse<STREAM_TYPE>(Param("stream", "STREAM_LIVE")) });
                case REQ_TYPE.PTZ_CONTROL:
                    return lstUuid.Select(uuid => new PtzCtrl { Uuid = uuid, m_nCommand = Parse<PTZ_COMMAND>(Param("cmd", "PTZ_PAN_TILT")), m_nAction = Parse<PTZ_ACTION>(Param("action", "PTZ_UP")) });
                case REQ_TYPE.IMAGE_CAMERA_IMG_SET:
                    return lstUuid.Select(uuid => new ImageCamera { Uuid = uuid });
                case REQ_TYPE.IMAGEFOCUSING_CONTROL:
                    return lstUuid.Select(uuid => new ImageFocusControl { Uuid = uuid, m_nParameter = IMAGE_FOCUS_PARAM.CONTROL_PARAM_ZOOM, m_nZoom = int.Parse(Param("zoom", "1")) });
                case REQ_TYPE.ALARM_OUT:
                    return lstUuid.Select(uuid => new AlarmOutCtrl { Uuid = uuid, m_nStatus = int.Parse(Param("status", "1")) });
                case REQ_TYPE.DEVICE_RECORD:
                case REQ_TYPE.DEVICE_EXTRNAL:
                    return lstUuid.Select(uuid => new MediaCtrl { Uuid = uuid });
                case REQ_TYPE.SEARCH_AUTHORITY:
                    return lstUuid.Select(uuid => new SearchAuthority { Uuid = uuid, m_nStreamType = Parse<STREAM_TYPE>(Param("stream", "STREAM_NOMALREC")) });
                case REQ_TYPE.QUERY_HIS_PLAY_STOP:
                case REQ_TYPE.QUERY_HIS_PLAY_RESUME:
                case REQ_TYPE.REQ_HIS_PLAY_OPEN:
                case REQ_TYPE.REQ_HIS_PLAY_CLOSE:
                    return lstUuid.Select(uuid => new SearchTime { Uuid = uuid, m_nStreamType = Parse<STREAM_TYPE>(Param("stream", "RECORD")) });
                case REQ_TYPE.SHOW_VIEWER:
                    // bool.Parse takes true or false in any case and throws on anything else.
                    return new[] { new ShowViewer { m_nManType = Parse<MAN_TYPE>(Param("man", "LIVE_MAN")), m_bShow = bool.Parse(Param("show", "true")) } };
                case REQ_TYPE.INSERT_LOG:
                    return lstUuid.Select(uuid => new Log(Parse<LOG_TYPE>(Param("log", "USER"))) { Uuid = uuid, m_strLogMsg = Param("msg", "") });
                case REQ_TYPE.EVENT_TABLE:
                case REQ_TYPE.EVENT_TABLE_ADD:
                case REQ_TYPE.EVENT_TABLE_DEL:
                    // Without log= these requests carry no data at all.
                    return Param("log", null) == null ? new BaseObj[0] : new[] { Table(Param) };
                case REQ_TYPE.CONFIG_EXPORT:
                    // Export and import both name the MGMT channel; the file name is empty unless
                    // file= is given.
                    return new[] { new CfgExport { m_nChannelType = CHANNEL_TYPE.MGMT, m_strFileName = Param("file", "") } };
                case REQ_TYPE.CONFIG_IMPORT:
                    return new[] { new CfgImport { m_nChannelType = CHANNEL_TYPE.MGMT, m_strFileName = Param("file", "") } };
                default:
                    // This passes lstTarget rather than lstUuid, so Objects invents a fresh uuid
                    // instead of using the empty one.
                    return Objects(lstTarget, Param);
            }
        }

        /// <summary>
        /// One object of the class type= for each uuid (a new uuid when none is given); a unit of the
        /// network keeps its parent and name unless parent= or name= say otherwise, and its
        /// capabilities.
        /// </summary>
        static List<BaseObj> Objects(List<Guid> lstTarget, Func<string, string, string> Param)
        {
            List<BaseObj> lstObj = new List<BaseObj>();
            // Without type= the list stays empty, so the request or event carries no data.
            string strType = Param("type", null);
            if (strType == null)
                return lstObj;
            // Each call without uuids makes a new Guid, so two such lines never name the same
            // object.
            foreach (Guid uuid in lstTarget.Count > 0 ? lstTarget : new List<Guid> { Guid.NewGuid() })
            {
                BaseUnit device;
                s_Client.m_Devices.m_dicUnit.TryGetValue(uuid, out device);
                // parent= must be a Guid string, or new Guid throws FormatException. A known unit
                // keeps its parent by default; otherwise the parent is Guid.Empty.
                Guid parent = new Guid(Param("parent", device != null ? device.ParentUuid.ToString() : Guid.Empty.ToString()));
                string strName = Param("name", device != null ? device.Name : "");
                BaseObj obj;
                switch (strType)
                {
                    case "User": obj = new User(uuid, parent) { Name = strName, m_strPassword = Param("password", "") }; break;
                    case "UserGroup": obj = new UserGroup(uuid, parent) { Name = strName }; break;
                    case "Layout": obj = new Layout(uuid, parent) { Name = strName }; break;
                    // SystemInfo takes no uuid, parent or name from the line.
                    case "SystemInfo": obj = new SystemInfo(); break;
                    case "Recorder":
                        // It is reached at the device's address.
                        obj = new Recorder(uuid, parent, RECORDER_TYPE.RECORDER) { Name = strName };
                        if (device is Recorder)
                            ((Recorder)obj).NetInfo = ((Recorder)device).NetInfo.Copy();
                        break;
                    case "Camera": obj = new Camera(uuid, parent) { Name = strName }; break;
                    case "Relay": obj = new Relay(uuid, parent) { Name = strName }; break;
                    default: throw new ArgumentException("no type " + strType);
                }
                // Capability is copied only when the uuid is a unit of the device table.
                if (obj is BaseUnit && device != null)
                    ((BaseUnit)obj).Capability = device.Capability;
                // Enum.Parse accepts comma-separated flag names, so status=CONNECTED,RECORDING
                // sets both bits.
                if (obj is BaseUnit && Param("status", null) != null)
                    ((BaseUnit)obj).Status = Parse<ENTITY_STATUS>(Param("status", null));
                lstObj.Add(obj);
            }
            return lstObj;
        }

        /// <summary>
        /// An event table with the one entry log= (description desc=).
        /// </summary>
        static EventTable Table(Func<string, string, string> Param)
        {
            // Requests call Table only when log= is present, but Raise calls it always, so there a
            // missing log= means USER.
            LOG_TYPE nLogType = Parse<LOG_TYPE>(Param("log", "USER"));
            EventTable table = new EventTable();
            // The entry's name is the log type's own name, and its description comes from desc=.
            // The other arguments are the same for every entry.
            table.Add(nLogType, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, nLogType.ToString(), Param("desc", ""), false, "", false, false, true);
            return table;
        }

        /// <summary>
        /// The event as the server or the device behind the port sends it. A device event with
        /// status= is the device's own new status; a server event that adds, updates or deletes
        /// objects is the server's own change.
        /// </summary>
        static void Raise(MAN_TYPE nPort, EVENT_TYPE nCommand, SUB_EVENT_TYPE nSubCommand, List<Guid> lstTarget, Func<string, string, string> Param)
        {
            EventObj EvtObj = new EventObj(nCommand, nSubCommand);
            // The event's uuid is the first uuid given, or Guid.Empty when there is none.
            EvtObj.m_Uuid = lstTarget.FirstOrDefault();
            EvtObj.m_nParam = int.Parse(Param("param", "0"));
            switch (nCommand)
            {
                case EVENT_TYPE.EVT_EVENT_TABLE_ADD:
                case EVENT_TYPE.EVT_EVENT_TABLE_UPDATE:
                case EVENT_TYPE.EVT_EVENT_TABLE_DELETE:
                    EvtObj.m_lstData.Add(Table(Param));
                    break;
                case EVENT_TYPE.EVT_CHANGE_MEDIA_GATEWAY:
                    // The new gateway defaults to Guid.Empty, and each target uuid is listed as
                    // moving away from MG1.
                    ChangeMediagatewayInfo info = new ChangeMediagatewayInfo { m_NewMediagatewayUuid = new Guid(Param("gw", Guid.Empty.ToString())) };
                    foreach (Guid uuid in lstTarget)
                        info.ltDevice.Add(new ChangeMediagatewayInfo.DeviceInfo { m_DeviceUuid = uuid, m_OldMediagatewayUuid = MG1 });
                    EvtObj.m_lstData.Add(info);
                    break;
                default:
                    // Other events carry the objects built from type=, and none when type= is
                    // absent.
                    EvtObj.m_lstData.AddRange(Objects(lstTarget, Param));
                    break;
            }

            // The store and device table change before the event is delivered, so what SystemMan
            // asks for in reply already sees the change. Dictionary.Remove on an absent uuid
            // simply returns false.
            foreach (BaseObj obj in EvtObj.m_lstData)
            {
                BaseUnit device;
                // Only a unit already in the device table takes the new status, and only when
                // status= was given.
                if (obj is BaseUnit && Param("status", null) != null && s_Client.m_Devices.m_dicUnit.TryGetValue(obj.Uuid, out device))
                    device.Status = ((BaseUnit)obj).Status;
                if (nCommand == EVENT_TYPE.EVT_DATABASE_DELETE)
                    s_Client.m_Store.m_dicObject.Remove(obj.Uuid);
                else if (nCommand == EVENT_TYPE.EVT_DATABASE_ADD || nCommand == EVENT_TYPE.EVT_DATABASE_UPDATE)
                    s_Client.m_Store.m_dicObject[obj.Uuid] = obj.Copy();
            }
            // The event enters through the peer's own sink towards SYSTEM_MAN, as if the peer had
            // raised it. A port with no joined peer throws KeyNotFoundException.
            int nRet = s_Client.m_dicPeer[nPort].GetInputSink(MAN_TYPE.SYSTEM_MAN).OnEvent(EvtObj);
            Console.WriteLine("{0} raised {1}/{2}: ret {3}", Client.Name(nPort), Client.Name(nCommand), Client.Name(nSubCommand), nRet);
        }

        static void Frames(int nCount)
        {
            // Each round asks only the peer behind MAN_SEC to push frames for the open streams.
            for (int i = 0; i < nCount; i++)
                s_Client.Device(MAN_TYPE.MAN_SEC).PushFrames();
            // m_lstMediaID is never cleared, so counts add up over all FRAMES lines. Received IDs
            // 7, 7, 9 print as media 7: 2, media 9: 1.
            foreach (IManInputSink Sink in s_Client.m_Sys.GetInputSinkList().Where(sink => sink.DestMan is ViewerMan))
            {
                ViewerMan UI = (ViewerMan)Sink.DestMan;
                Console.WriteLine("{0} frames: {1}", Client.Name(UI.m_nManType), string.Join(", ", UI.m_lstMediaID.GroupBy(nMediaID => nMediaID).Select(g => string.Format("media {0}: {1}", g.Key, g.Count()))));
            }
        }

        static void State(List<Guid> lstTarget, List<string> lstName)
        {
            DataCenter dc = s_Client.m_DataCenter;
            // The user is whatever config the DataCenter holds under its user uuid. The language
            // reads none until a SystemInfo has arrived.
            Console.WriteLine("SystemMan {0}, user {1}, language {2}", Client.Name(s_Client.m_Sys.m_nStatus), Client.Describe(dc.GetConfig(dc.UserUuid)), dc.SysInfo != null ? Client.Name(dc.SysInfo.m_nLanguage) : "none");
            foreach (string strName in lstName)
            {
                // Each name must be a LOG_TYPE, or Parse throws and the rest of STATE is skipped.
                EventInfo info = dc.EvtTable.Get(Parse<LOG_TYPE>(strName));
                Console.WriteLine(info == null ? strName + ": not in the event table" : string.Format("{0}: '{1}' '{2}'", Client.Name(info.m_nLogType), info.m_strName, info.m_strDescription));
            }
            // With neither uuids nor names, every config and every channel of the DataCenter is
            // listed.
            if (lstTarget.Count == 0 && lstName.Count == 0)
                lstTarget = dc.GetAllConfigList().Select(cfg => cfg.Uuid).Concat(dc.GetAllChannelList().Select(unit => unit.Uuid)).ToList();
            foreach (Guid uuid in lstTarget)
                Console.WriteLine("  " + (dc.GetChannel(uuid) != null ? Client.Describe(dc.GetChannel(uuid)) : dc.GetConfig(uuid) != null ? Client.Describe(dc.GetConfig(uuid)) : uuid + ": none"));
        }

        static void Devices()
        {
            DeviceTable table = s_Client.m_Devices;
            // The table is read under its own lock, so this waits for any code that locks the same
            // object.
            lock (table)
            {
                foreach (BaseUnit unit in table.m_dicUnit.Values)
                    Console.WriteLine("  device " + Client.Describe(unit));
                Console.WriteLine("  sessions: {0}", string.Join(", ", table.m_setSession));
                Console.WriteLine("  streams: {0}", string.Join(", ", table.m_dicStream.Select(kv => kv.Key + " " + kv.Value)));
                Console.WriteLine("  relays: {0}", string.Join(", ", table.m_dicRelay.Select(kv => kv.Key + " " + kv.Value)));
                Console.WriteLine("  controls: {0}", string.Join(", ", table.m_dicControl.Select(kv => kv.Key + " " + Control(kv.Value))));
                Console.WriteLine("  recording: {0}", string.Join(", ", table.m_setRecording));
                Console.WriteLine("  authority: {0}", string.Join(", ", table.m_setAuthority));
            }
        }

        /// <summary>
        /// Only PTZ and focus controls show their settings; other commands print just their class
        /// name.
        /// </summary>
        static string Control(BaseCommand cmd)
        {
            if (cmd is PtzCtrl)
                return string.Format("PtzCtrl {0} {1}", Client.Name(((PtzCtrl)cmd).m_nCommand), Client.Name(((PtzCtrl)cmd).m_nAction));
            if (cmd is ImageFocusControl)
                return string.Format("ImageFocusControl {0} zoom {1}", ((ImageFocusControl)cmd).m_nParameter, ((ImageFocusControl)cmd).m_nZoom);
            return cmd.GetType().Name;
        }

        static void Server()
        {
            ServerStore store = s_Client.m_Store;
            // The store is locked the same way while its config list, objects and log are printed.
            lock (store)
            {
                Console.WriteLine("  local DB: {0}", string.Join("; ", store.m_lstConfig.Select(Client.Describe)));
                Console.WriteLine("  objects: {0}", string.Join("; ", store.m_dicObject.Values.Select(Client.Describe)));
                Console.WriteLine("  log: {0}", string.Join("; ", store.m_lstLog.Select(Client.Describe)));
            }
        }

        static T Parse<T>(string strName)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException on an unknown name. It
            // also accepts numeric strings.
            return (T)Enum.Parse(typeof(T), strName);
        }
    }
}
