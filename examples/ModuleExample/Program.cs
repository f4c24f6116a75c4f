using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Json;
using CommonCustomControlLib;
using CommonModuleLib;
using MenuServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XScreenCtrl;

namespace ModuleExample
{
    /// <summary>
    /// Shows the control named on the command line, on a menu whose DataCenter is filled from
    /// Sites.json; the menu's requests go over the bus to the stand-in of stubs/MenuServer, which
    /// answers from the same data and prints what it is asked. The window closes after the given
    /// seconds, or when closed.
    ///   device | alarm | aux | pos | bit | layout | favorite | panes   (the menu with that panel,
    ///         then the host's MAN_TYPE if not MON, or EVENTOR for pos: SEARCH shows check boxes)
    ///   search | ptz | preset | access | lists                         (the control on its own)
    ///   sound FILE | talk FILE                                         (plays, or encodes, the file)
    /// AudioCapture (talk) and WinMsgHandler (the preset hot key) are internal to 003 and nothing
    /// there creates them: they are made through reflection.
    ///   followed by [seconds]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The port of the access-control snapshot server (stubs/SnapshotServer) on 127.0.0.1.
        /// </summary>
        const int SNAPSHOT_PORT = 19481;

        [STAThread]
        static void Main(string[] args)
        {
            int nSeconds;
            string strControl = args.Length > 0 ? args[0] : "device";
            Form form = new Form { Text = "ModuleExample: " + strControl, Size = new Size(900, 600) };
            MenuHost host = Show(form, strControl, args.Skip(1).FirstOrDefault());
            if (host != null)
                host.m_Server.m_Log = Console.Out;
            if (int.TryParse(args.LastOrDefault(), out nSeconds))
            {
                Timer timer = new Timer { Interval = nSeconds * 1000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
            }
            Application.Run(form);
        }

        /// <summary>
        /// Puts the control on the form; the menu panels come with their host.
        /// </summary>
        public static MenuHost Show(Form form, string strControl, string strFile)
        {
            string[] arrPanel = { "device", "alarm", "aux", "pos", "bit", "layout", "favorite", "panes" };
            if (arrPanel.Contains(strControl))
            {
                MAN_TYPE nType = strControl == "pos" ? MAN_TYPE.EVENTOR : MAN_TYPE.MON;
                if (Enum.IsDefined(typeof(MAN_TYPE), strFile ?? ""))
                    nType = (MAN_TYPE)Enum.Parse(typeof(MAN_TYPE), strFile);
                MenuHost host = new MenuHost(nType, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sites.json"));
                host.Show(form);
                form.Shown += (s, e) =>
                {
                    host.Start();
                    CtrlGroupPaneBarEx bar = (CtrlGroupPaneBarEx)host.m_Menu.Controls[0];
                    for (int i = 0; i < bar.groupPane.Count; i++)
                        bar.groupPane[i].Expanded = strControl == "panes" || i == Array.IndexOf(arrPanel, strControl);
                };
                return host;
            }
            switch (strControl)
            {
                case "search":
                    CommonModuleLib.Controls.SearchModePanel modes = new CommonModuleLib.Controls.SearchModePanel { Dock = DockStyle.Top };
                    modes.OnSearchModeChanged += strMode => Console.WriteLine("search mode {0}", strMode);
                    form.Controls.Add(new EventSearchPanel { Dock = DockStyle.Fill });
                    form.Controls.Add(modes);
                    break;
                case "ptz":
                    MenuHost.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sites.json"), DataCenter.GetInstance());
                    Camera camera = DataCenter.GetInstance().GetAllChannelList().OfType<Camera>().First(c => c.m_nPtzCap != PTZ_CAP_TYPE.NONE);
                    Console.WriteLine("ptz camera {0}: {1}", camera.Name, camera.m_nPtzCap);
                    PTZPanel ptz = new PTZPanel { Location = new Point(10, 10) };
                    ptz.PtzMove += pt => Console.WriteLine("ptz move {0}", pt);
                    ptz.m_PtzBall.ActivatePTZcontrol(camera.m_nPtzCap);
                    Dictionary<Control, PTZ_ACTION> dicKey = new Dictionary<Control, PTZ_ACTION>
                    {
                        { ptz.m_PtzBall.btnUp, PTZ_ACTION.Tilt_Up }, { ptz.m_PtzBall.btnDown, PTZ_ACTION.Tilt_Down },
                        { ptz.m_PtzBall.btnLeft, PTZ_ACTION.Pan_Left }, { ptz.m_PtzBall.btnRight, PTZ_ACTION.Pan_Right }
                    };
                    foreach (KeyValuePair<Control, PTZ_ACTION> key in dicKey)
                    {
                        key.Key.MouseDown += (s, e) => { ptz.m_PtzBall.Set_Key_SyncMove(key.Value); Console.WriteLine("ptz key {0}", key.Value); };
                        key.Key.MouseUp += (s, e) => { ptz.m_PtzBall.InitCtrl(); Console.WriteLine("ptz key stop"); };
                    }
                    PTZSpeedTrack speed = new PTZSpeedTrack { Location = new Point(200, 10), Enabled = (camera.m_nPtzCap & PTZ_CAP_TYPE.PTZ) == PTZ_CAP_TYPE.PTZ };
                    speed.OnChangedValue += n => Console.WriteLine("ptz speed {0}", n);
                    ptz.m_JoysticCtrl.Active_Joystic(true, camera.m_nPtzCap);
                    ptz.m_JoysticCtrl.StickBtnDown += n => Console.WriteLine("stick button {0}", n);
                    ZoomSpeedSlide zoom = new ZoomSpeedSlide { Location = new Point(10, 200), Enabled = (camera.m_nPtzCap & PTZ_CAP_TYPE.ZOOM) != 0 };
                    zoom.ValueChanged += (s, f) => Console.WriteLine("zoom speed {0}", f);
                    form.Controls.AddRange(new Control[] { ptz, speed, zoom });
                    break;
                case "preset":
                    PresetForm presets = new PresetForm();
                    PtzCtrl presetList = new PtzCtrl();
                    presetList.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = 1, m_strName = "Entrance" });
                    presetList.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = 2, m_strName = "Stairs" });
                    RequestObj answer = new RequestObj(REQ_TYPE.PTZCTRL_LISTPOS_NOTITY);
                    answer.m_lstData.Add(presetList);
                    form.Shown += (s, e) => { presets.Show(form); presets.OnResponse(answer); };
                    Type hotKey = typeof(PresetForm).Assembly.GetType("CommonModuleLib.WinMsgHandler");
                    IMessageFilter filter = (IMessageFilter)Activator.CreateInstance(hotKey, new UserControl());
                    hotKey.GetProperty("bActivate").SetValue(filter, true);
                    FieldInfo request = hotKey.GetField("deleFunction_Request");
                    request.SetValue(filter, Delegate.CreateDelegate(request.FieldType, typeof(Program).GetMethod("PrintPreset", BindingFlags.Static | BindingFlags.NonPublic)));
                    Application.AddMessageFilter(filter);
                    break;
                case "access":
                    SnapshotServer.SnapshotServer snapshots = new SnapshotServer.SnapshotServer(SNAPSHOT_PORT, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snapshots"));
                    form.FormClosed += (s, e) => snapshots.Dispose();
                    MQ_Event mqEvent = new MQ_Event();
                    mqEvent.Parameter[ParseMqEvent.ImageURL] = string.Format("http://127.0.0.1:{0}/door.png", SNAPSHOT_PORT);
                    mqEvent.Parameter[ParseMqEvent.ioStatausName] = "Door 1 open";
                    mqEvent.Parameter[ParseMqEvent.CardNo] = "0042";
                    mqEvent.Parameter[ParseMqEvent.cardHolderName] = "Alice";
                    mqEvent.Parameter[ParseMqEvent.cardHolderDepartment] = "Security";
                    mqEvent.Parameter[ParseMqEvent.cardHolderNo] = "E-1007";
                    mqEvent.Parameter[ParseMqEvent.inputName] = "Door contact";
                    form.Controls.Add(new TSEventDetailControl(new Log { m_evtExtraInfo = mqEvent }) { Dock = DockStyle.Fill });
                    break;
                case "lists":
                    CustomControls.CustomLayoutList layouts = new CustomControls.CustomLayoutList { Dock = DockStyle.Left, Width = 250 };
                    List<XScreen> lstScreen = Enumerable.Range(1, 3).Select(n => new XScreen { nScreenID = (uint)n, bSelectedScreen = n == 1, Dock = DockStyle.Left, Width = 200 }).ToList();
                    layouts.SetMantype(MAN_TYPE.MRS);
                    layouts.OnChangeMonitorBtn_Click += strButton =>
                    {
                        layouts.ChangeMonitor(strButton, lstScreen);
                        Console.WriteLine("monitor {0} selected", layouts.MonitorScreenID);
                    };
                    CustomControls.CustomScrollBar.CustomScrollablePanel monitors = new CustomControls.CustomScrollBar.CustomScrollablePanel { Dock = DockStyle.Fill };
                    monitors.Controls.AddRange(lstScreen.ToArray());
                    form.Controls.Add(layouts);
                    form.Controls.Add(monitors);
                    break;
                case "sound":
                    SoundConverter sound = new SoundConverter();
                    sound.PlaySound(strFile);
                    form.FormClosed += (s, e) => sound.StopWavOut();
                    break;
                case "talk":
                    Del_TalkMediaData OnTalk = (lstCam, btFrame, nReq, nControl) => Console.WriteLine("talk {0} to {1} camera(s): {2} bytes", nReq, lstCam.Count, btFrame.Length);
                    TalkEntity talk = new TalkEntity(Guid.NewGuid()) { m_nCodec = CODEC_TYPE.CODEC_AUDIO_G711U, m_nSampleRate = 8000, m_nBitsPerSample = 16, m_nChannel = 1 };
                    object[] args = { OnTalk, (Del_StopSound)(() => Console.WriteLine("talk stopped")), new List<string> { strFile }, new List<Camera> { new Camera(Guid.NewGuid(), Guid.Empty) }, 0, talk };
                    IDisposable capture = (IDisposable)Activator.CreateInstance(typeof(SoundConverter).Assembly.GetType("CommonModuleLib.AudioCapture"), args);
                    form.FormClosed += (s, e) => capture.Dispose();
                    break;
            }
            return null;
        }

        /// <summary>
        /// What the preset hot key asks the PTZ camera for.
        /// </summary>
        static void PrintPreset(PTZ_COMMAND nCommand, PTZ_ACTION nAction, uint nIndex)
        {
            Console.WriteLine("preset {0} {1} {2}", nCommand, nAction, nIndex);
        }
    }

    /// <summary>
    /// The viewer manager that hosts the menu, as a viewer of the client does: it owns the
    /// MenuComponent and its panels, sends their requests on its DATABASE port, and hands every
    /// answer and event to the panels. The data is read from the JSON file into the DataCenter,
    /// which the stand-in server answers from.
    /// </summary>
    public class MenuHost : BaseMan
    {
        public MenuComponent m_Menu;
        public MenuServerPeer m_Server;
        public DeviceTreeCtrl m_DeviceTree;
        public AlarmTreeCtrl m_AlarmTree;
        public AuxTreeCtrl m_AuxTree;
        public PosTreeCtrl m_PosTree;
        public BitTreeCtrl m_BitTree;
        public LayoutPanelCtrl m_LayoutPanel;
        public FavoritePanelCtrl m_FavoritePanel;
        public CategoryCtrl m_Category;
        public UserGroup m_UserGroup;
        public User m_User;

        /// <summary>
        /// The client's settings give each camera two AUX outputs and the day/night control; the
        /// user is logged in as a member of the data's user group.
        /// </summary>
        public MenuHost(MAN_TYPE nManType, string strJson)
        {
            m_nManType = nManType;
            INI_VALUE.nAUXCount = 2;
            INI_VALUE.bDayNightEnable = true;
            DataCenter dataCenter = DataCenter.GetInstance();
            m_UserGroup = Load(strJson, dataCenter);
            BaseConfig user = m_User = new User(Guid.NewGuid(), m_UserGroup.Uuid);
            dataCenter.AddConfig(ref user);
            dataCenter.UserUuid = user.Uuid;
            dataCenter.UserGroupUuid = m_UserGroup.Uuid;
            m_Server = new MenuServerPeer(dataCenter);
            AddInput(new IManInput { m_nManType = nManType, m_nDestManType = MAN_TYPE.DATABASE, m_BaseMan = this });
            m_Server.AcceptInput(GetInput(MAN_TYPE.DATABASE));

            m_Menu = new MenuComponent(this, nManType);
            m_Menu.m_lstScreen.Add(new XScreen { nScreenID = 1, bSelectedScreen = true });
            m_DeviceTree = new DeviceTreeCtrl(m_Menu);
            m_AlarmTree = new AlarmTreeCtrl(m_Menu);
            m_AuxTree = new AuxTreeCtrl(m_Menu);
            m_PosTree = new PosTreeCtrl(m_Menu);
            m_BitTree = new BitTreeCtrl(m_Menu);
            m_LayoutPanel = new LayoutPanelCtrl(m_Menu);
            m_FavoritePanel = new FavoritePanelCtrl(m_Menu);
            m_Category = new CategoryCtrl(m_Menu);
            m_DeviceTree.Init_Language();
            m_AlarmTree.Init_Language();
            m_AuxTree.Init_Language();
            m_PosTree.Init_Language();
            m_LayoutPanel.Init_Context();
            m_Category.Init_Language();
            // The panels are controls without a place on the form: their window, which Invoke
            // and DoDragDrop need, is made here.
            foreach (Control panel in new Control[] { m_DeviceTree, m_AlarmTree, m_AuxTree, m_PosTree, m_BitTree, m_LayoutPanel, m_FavoritePanel })
                panel.CreateControl();
        }

        /// <summary>
        /// The menu on the left of the form, its screen beside it.
        /// </summary>
        public void Show(Form form)
        {
            m_Menu.Dock = DockStyle.Left;
            m_Menu.Width = 320;
            m_Menu.m_lstScreen[0].Dock = DockStyle.Fill;
            form.Controls.Add(m_Menu.m_lstScreen[0]);
            form.Controls.Add(m_Menu);
        }

        /// <summary>
        /// What the client's system manager sends the panels once the user is logged in: the
        /// units (the trees build from the site table), the user and the user's layouts; then
        /// the devices' state is asked for the BIT tree.
        /// </summary>
        public void Start()
        {
            BaseObj[] arrUnit = m_Menu.m_DataCenter.GetAllChannelList().ToArray();
            Raise(EVENT_TYPE.DEVICE_ADD, arrUnit);
            Raise(EVENT_TYPE.EVT_NET, arrUnit);
            Raise(EVENT_TYPE.OBJECT_ADD, arrUnit);
            m_PosTree.MakeEposTree();
            Raise(EVENT_TYPE.USER, m_User);
            Raise(EVENT_TYPE.EVENT_NotifyLayoutList, m_UserGroup);
            RequestObj ReqObj = new RequestObj(REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE, SUB_REQ_TYPE.SUB_REQ_GET_ALL);
            Request(ref ReqObj);
            foreach (CustomScrollTree tree in new[] { m_Menu.CustomDeviceTreeview, m_Menu.CustomAlarmTreeview, m_Menu.CustomAuxTreeview, m_Menu.CustomPosTreeview })
                tree.treeView.ExpandAll();
        }

        void Raise(EVENT_TYPE nEvent, params BaseObj[] arrData)
        {
            EventObj EvtObj = new EventObj(nEvent) { m_nResCode = RES_CODE.SUCCESS };
            EvtObj.m_lstData.AddRange(arrData);
            OnEvent(EvtObj);
        }

        public override int Request(ref RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.DATABASE);
        }

        public override int OnResponse(RequestObj ResObj)
        {
            m_DeviceTree.OnResponse(ResObj);
            m_AlarmTree.OnResponse(ResObj);
            m_AuxTree.OnResponse(ResObj);
            m_PosTree.OnResponse(ResObj);
            m_BitTree.OnResponse(ResObj);
            m_LayoutPanel.OnResponse(ResObj);
            return m_FavoritePanel.OnResponse(ResObj);
        }

        public override int OnEvent(EventObj EvtObj)
        {
            m_DeviceTree.OnEvent(EvtObj);
            m_AlarmTree.OnEvent(EvtObj);
            m_AuxTree.OnEvent(EvtObj);
            m_PosTree.OnEvent(EvtObj);
            m_BitTree.OnEvent(EvtObj);
            m_LayoutPanel.OnEvent(EvtObj);
            return m_FavoritePanel.OnEvent(EvtObj);
        }

        /// <summary>
        /// Reads the sites, the units (through JsonObjectConverter, by their TypeName), the user
        /// group and its layouts into the DataCenter, with the site table that assigns each
        /// recorder's channels to the recorder's site, and the user's layouts. As in the server's
        /// data, the system itself is the one federation site (named after the management
        /// server), and a channel listed without an address is reached at its recorder's.
        /// Returns the user group.
        /// </summary>
        public static UserGroup Load(string strJson, DataCenter dataCenter)
        {
            JObject json = JObject.Parse(File.ReadAllText(strJson));
            JsonSerializer reader = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new JsonObjectConverter() } });
            dataCenter.Clear();
            List<Site> lstSite = json["Sites"].ToObject<List<Site>>();
            List<BaseUnit> lstUnit = json["Units"].ToObject<List<BaseObj>>(reader).Cast<BaseUnit>().Concat(lstSite).ToList();
            dataCenter.AddChannels(ref lstUnit);
            BaseConfig system = new FederationSiteInfo(Guid.NewGuid(), Guid.Empty) { Name = lstUnit.OfType<ManagementServer>().Select(u => u.Name).FirstOrDefault() ?? "" };
            dataCenter.AddConfig(ref system);
            foreach (BaseUnit unit in lstUnit.Where(u => u is BaseChannel && u.PeerAddress == ""))
                unit.PeerAddress = dataCenter.GetParentChannel(unit.Uuid)?.PeerAddress ?? "";

            SiteTable siteTable = new SiteTable(Guid.NewGuid(), Guid.Empty);
            foreach (Site site in lstSite)
                siteTable.AddNode(site.Uuid, site.ParentUuid, site.Order, CHANNEL_TYPE.SITE);
            foreach (BaseUnit unit in lstUnit.Where(u => u is BaseChannel || u is Camera))
                siteTable.AddNode(unit.Uuid, dataCenter.GetParentUuid(unit.ParentUuid), unit.Order, unit.ChannelType);
            foreach (CONFIGURATION_TYPE nType in new[] { CONFIGURATION_TYPE.SITE_TABLE, CONFIGURATION_TYPE.ALL_SITE_TABLE, CONFIGURATION_TYPE.SITE_CAMERA_TABLE })
            {
                BaseConfig config = new BaseConfig(Guid.NewGuid(), Guid.Empty, nType);
                dataCenter.AddConfig(ref config);
                dataCenter.AddSiteTable(config.Uuid, siteTable);
            }

            BaseConfig group = json["UserGroup"].ToObject<UserGroup>();
            dataCenter.AddConfig(ref group);
            LayoutTable layoutTable = new LayoutTable(Guid.NewGuid(), group.Uuid);
            foreach (Layout layout in json["Layouts"].ToObject<List<Layout>>())
            {
                BaseConfig config = layout;
                dataCenter.AddConfig(ref config);
                layoutTable.AddNode(layout.Uuid, layout.ParentUuid, layout.m_nScreenMode);
                siteTable.AddNode(layout.Uuid, layout.ParentUuid, 0, CHANNEL_TYPE.NONE);
            }
            dataCenter.AddLayoutList(group.Uuid, layoutTable);
            return (UserGroup)group;
        }
    }
}
