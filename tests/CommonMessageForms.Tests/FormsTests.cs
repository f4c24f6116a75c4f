/*
 * Drives the client's message dialogs by setting their private controls and calling their private
 * handlers through reflection (Field, SetField, Call, Member), then checks returned values, the
 * files and registry or INI entries they write, and the message keys they showed. The constructor
 * starts a Windows Forms timer that closes every modal dialog that appears, so a handler that
 * opens one still returns to the test. That timer only ticks while messages are pumped, so Pump or
 * a modal loop must be running for it to fire. Tests share registry values under COMMON, temp
 * files and Application.OpenForms, so parallel runs are turned off for the assembly. Dispose stops
 * the timer and closes any form a test left open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using CommonCustomControlLib;
using DdnsDirectory;
using ManagementServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonMessageForms.Tests
{
    /// <summary>
    /// The dialogs driven as their user would, on the test's thread: handlers are called directly,
    /// and each dialog that opens modally meanwhile is answered with its first button (Enter), its
    /// message kept in m_lstMessage. The stand-ins of stubs/ serve on this machine.
    /// </summary>
    public class FormsTests : IDisposable
    {
        /// <summary>
        /// Text of each OneBtnForm the timer answered, in order; tests compare it with the resource
        /// keys the dialogs are expected to show, so an extra or missing dialog fails the test.
        /// </summary>
        List<string> m_lstMessage = new List<string>();
        /// <summary>
        /// A System.Windows.Forms.Timer ticks on the UI thread, inside Pump's DoEvents or a
        /// ShowDialog loop, never on its own thread.
        /// </summary>
        Timer m_Answer = new Timer { Interval = 100 };

        public FormsTests()
        {
            // The copy made by ToArray is needed because closing a form removes it from OpenForms
            // while the loop runs; only modal, visible forms are touched, so forms a test opened
            // with Show stay open.
            m_Answer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                {
                    // The message is read before the form is closed.
                    if (form is OneBtnForm)
                        m_lstMessage.Add(((OneBtnForm)form).MessageText);
                    // A BaseForm is closed through its Enter path; any other form only if it has
                    // an AcceptButton, so a modal form with neither stays open.
                    if (form is BaseForm)
                        ((BaseForm)form).CloseTitleByEnter();
                    else if (form.AcceptButton != null)
                        form.AcceptButton.PerformClick();
                }
            };
            m_Answer.Start();
        }

        public void Dispose()
        {
            m_Answer.Dispose();
            // ToArray again, since Close changes OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Close();
        }

        [Fact]
        public void LogIn_ValuesReadBackAndViewerWithinRights()
        {
            // The DB file is deleted first so the XML checks below see only what this test wrote.
            string strDB = Path.Combine(Path.GetTempPath(), "msgforms-test-db.xml");
            File.Delete(strDB);
            // These registry values are in place before LogInForm is built.
            CommUtil.SetRegValueEx("COMMON", "DBFilePath", strDB);
            CommUtil.SetRegValueEx("COMMON", "SMSelectedType", "1");
            CommUtil.SetRegValueEx("COMMON", "SMAddress", "127.0.0.1");
            CommUtil.SetRegValueEx("COMMON", "SMPort", "9999");
            SystemInfo sysInfo = new SystemInfo();
            sysInfo.m_Monitor.Add(new SystemInfo.MonitorInfo());

            LogInForm form = new LogInForm("", sysInfo);
            form.SetServerInfo("127.0.0.1", 9999, false, false);
            form.UserID = "alice";
            form.Password = "pw";
            // Index 1 shows up later as ViewerNum 1 and as SELECTED_VIEWER "1" in the INI.
            Field<CustomComboBoxEx>(form, "m_cbViewers").SelectedIndex = 1;
            form.AutoLogin = true;
            // Private handlers are called with a null sender; the handlers used here must not rely
            // on it.
            Call(form, "m_chkAutoLogin_Click", null, EventArgs.Empty);
            // The server settings, confirmed with Enter, store the log-in in the local DB.
            Call(form, "RemoteSetBtn_Click", null, EventArgs.Empty);
            Call(form, "LogIn_Click", null, EventArgs.Empty);
            // ViewerCap is set before ViewerSelectLogin is called.
            form.ViewerCap = USER_CAP.CAP_VLIVE | USER_CAP.CAP_VEVENT;
            form.ViewerSelectLogin();

            Assert.Equal(DialogResult.OK, form.DialogResult);
            // The port is written as 9999u because Assert.Equal compares these boxed values with
            // Equals, and an int 9999 would not equal the uint the form returns.
            Assert.Equal(new object[] { "alice", "pw", true, true, 1, "127.0.0.1", 9999u },
                new object[] { form.UserID, form.Password, form.SaveID, form.AutoLogin, form.ViewerNum, form.GetServerIP(), form.GetServerPort() });
            Assert.Equal("1", UI_INI_CONFIG.GetInitValue("LOGIN_FORM", "SELECTED_VIEWER"));
            string strXml = File.ReadAllText(strDB);
            Assert.Contains("<m_strID>alice</m_strID>", strXml);
            Assert.Contains("<m_IsAutoLogIn>1</m_IsAutoLogIn>", strXml);
        }

        [Fact]
        public void ServerSettings_AutoManualAndDdns()
        {
            using (new DiscoveryResponder("127.0.0.1", 9999, "ms-local"))
            using (new DdnsDirectoryServer(DalbeRexDDNS.SERVER_OLD_PORT, new Dictionary<string, DdnsEntry> { { "site-7", new DdnsEntry { m_strAddress = "127.0.0.7", m_nWebPort = 8088 } } }))
            {
                // Auto, chosen once the scan has found the server on this machine, replaces the
                // stored address.
                CommUtil.SetRegValueEx("COMMON", "SMAddress", "127.0.0.9");
                RemoteServerSetForm form = Settings(1);
                // Waits up to 15 s for the scan to list at least one server.
                Pump(() => Field<DataGridView>(form, "m_dataListViewIPPorts").RowCount > 0, 15000);
                Field<ComboBox>(form, "m_cbBoxSelectZeroConf").SelectedIndex = 0;
                Call(form, "OkBtn_Click", null, EventArgs.Empty);
                Assert.Equal("127.0.0.1", form.GetServerIP());

                // Manual: a malformed IP and an empty port are refused; a port over 65535 empties the box.
                form = Settings(1);
                // The double dot makes the IP malformed; OK shows the first expected message,
                // IDS_CMS_MSG_EMPTY_IP.
                Field<Control>(form, "IpTextBox").Text = "10..2.3";
                Call(form, "OkBtn_Click", null, EventArgs.Empty);
                Field<Control>(form, "IpTextBox").Text = "10.1.2.3";
                Field<Control>(form, "PortTextBox").Text = "70000";
                // Typing 70000 alone empties the port box, before any OK.
                Assert.Equal("", Field<Control>(form, "PortTextBox").Text);
                // With the port empty, OK shows IDS_CMS_MSG_EMPTY_PORT_NUMBER and DialogResult
                // stays None.
                Call(form, "OkBtn_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.None, form.DialogResult);
                Field<Control>(form, "PortTextBox").Text = "8080";
                Call(form, "OkBtn_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("10.1.2.3:8080", form.GetServerIP() + ":" + form.GetServerPort());

                // DDNS: an empty name is refused; a name is looked up in the directory.
                form = Settings(2);
                // OK with the DDNS box empty shows IDS_CMS_PLZ_INSERT_DDNS.
                Call(form, "OkBtn_Click", null, EventArgs.Empty);
                Field<Control>(form, "m_txtBoxDDNS").Text = "site-7";
                Call(form, "OkBtn_Click", null, EventArgs.Empty);
                Assert.Equal("127.0.0.7:8088 site-7", form.GetServerIP() + ":" + form.GetServerPort() + " " + form.GetDDNS());
                // Exactly three messages across the three dialogs, in this order.
                Assert.Equal(new[] { "IDS_CMS_MSG_EMPTY_IP", "IDS_CMS_MSG_EMPTY_PORT_NUMBER", "IDS_CMS_PLZ_INSERT_DDNS" }, m_lstMessage);
            }
        }

        [Fact]
        public void ServerSettings_ScanOfThisMachineLeavesATypedAddressInManual()
        {
            RemoteServerSetForm form = Settings(1);
            Field<Control>(form, "IpTextBox").Text = "10.1.2.3";
            foreach (string strIP in new[] { "127.0.0.1", "127.0.0.2" })
                Call(form, "AutoScanCallBack", new DeviceIpScan { m_strIPAddress = strIP, m_nPort = 9999, m_strMACAddress = CommUtil.GetMacAddressList().First() });
            Assert.Equal("10.1.2.3", Field<Control>(form, "IpTextBox").Text);
        }

        RemoteServerSetForm Settings(int nMode)
        {
            // The mode is written before the form is built.
            CommUtil.SetRegValueEx("COMMON", "SMSelectedType", nMode.ToString());
            RemoteServerSetForm form = new RemoteServerSetForm("127.0.0.1", 9999, false, false);
            form.Show();
            // The condition is always false, so this always pumps the full 300 ms and lets the
            // shown form finish its start-up messages.
            Pump(() => false, 300);
            return form;
        }

        [Fact]
        public void PasswordChange_RefusesMismatchWeakAndSameAsID()
        {
            PasswordChangeForm form = new PasswordChangeForm(Screen.PrimaryScreen);
            form.SetID("operator#7");
            form.SetLogInUserID("operator#7");
            form.Show();
            // Four tries in order: confirmation differs, weak password, password equal to the ID,
            // and finally a valid one, which is the only one accepted.
            foreach (string[] arrTry in new[] { new[] { "Tq#5m!8Kz", "Tq#5m!8Kx" }, new[] { "abc12345", "abc12345" }, new[] { "operator#7", "operator#7" }, new[] { "Tq#5m!8Kz", "Tq#5m!8Kz" } })
            {
                Field<Control>(form, "OldPwdTextBox").Text = "old";
                Field<Control>(form, "NewPwdTextBox").Text = arrTry[0];
                Field<Control>(form, "NewPwdConfirmTextBox").Text = arrTry[1];
                Call(form, "OKBtn_Click", null, EventArgs.Empty);
            }

            // Only the first line of each message is compared, so text after a newline does not
            // matter.
            Assert.Equal(new[] { "IDS_CMS_MSG_PWD_CHECK_WARNING", "IDS_CMS_PW_LOW1", "IDS_CMS_PW_LOW2" }, m_lstMessage.Select(m => m.Split('\n')[0]));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal("operator#7 old Tq#5m!8Kz", form.GetID() + " " + form.GetOldPwd() + " " + form.GetNewPwd());
        }

        [Theory]
        [InlineData("Tq#5m!8", SecurityManager.PasswordStrength.PWD_LENGTH_LOW)]
        [InlineData("qwertzuiop", SecurityManager.PasswordStrength.VERY_LOW)]
        [InlineData("tq5m8kzw1", SecurityManager.PasswordStrength.SPECIAL_LOW)]
        [InlineData("x#4321yz9", SecurityManager.PasswordStrength.SEQUENCE_LOW)]
        [InlineData("q#5mmm8Kz", SecurityManager.PasswordStrength.REPEAT_LOW)]
        [InlineData("tq5m8kzw1x", SecurityManager.PasswordStrength.OK)]
        public void CheckPasswordStrength_Rules(string strPassword, SecurityManager.PasswordStrength nExpected)
        {
            // Each password trips exactly the rule named beside it, and the last passes all rules.
            Assert.Equal(nExpected, SecurityManager.CheckPasswordStrength(strPassword));
        }

        [Fact]
        public void ServerStatusCheck_WaitsForTheServerOrTheCancelLink()
        {
            using (StatusPage page = new StatusPage(0, 0))
            {
                // The page starts not ready; for 1.5 s the form must keep waiting with
                // DialogResult None.
                ServerStatusCheckForm form = new ServerStatusCheckForm("127.0.0.1", (uint)page.Port);
                form.Show();
                Pump(() => false, 1500);
                Assert.Equal(DialogResult.None, form.DialogResult);
                // Once Ready is set, the form must close with OK within 15 s.
                page.Ready = true;
                Pump(() => form.DialogResult != DialogResult.None, 15000);
                Assert.Equal(DialogResult.OK, form.DialogResult);

                // Port + 1 is a different port from the page's; this form is closed by the cancel
                // handler and must end with Cancel.
                ServerStatusCheckForm cancelled = new ServerStatusCheckForm("127.0.0.1", (uint)page.Port + 1);
                cancelled.Show();
                Call(cancelled, "Cancel_btn_Click", null, null);
                Pump(() => cancelled.DialogResult != DialogResult.None, 15000);
                Assert.Equal(DialogResult.Cancel, cancelled.DialogResult);
            }
        }

        [Fact]
        public void PresetPopup_LoadAddDeleteRenameSelect()
        {
            PtzCtrl ptz = new PtzCtrl();
            // Presets 1, 2 and 4 leave index 3 free, which AddPresetList hands out next.
            foreach (uint nIndex in new uint[] { 1, 2, 4 })
                ptz.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = nIndex, m_strName = "P" + nIndex, m_fPan = nIndex });
            RequestObj ResObj = new RequestObj(REQ_TYPE.GET_PTZ_PRESET);
            ResObj.m_lstData.Add(ptz);
            CustomPresetForm form = new CustomPresetForm(new Point(300, 500));
            form.bHomePosition = true;
            form.nCameraSubType = CHANNEL_SUB_TYPE.DALBEREX_PAN_TILT_ZOOM_CAMERA_TYPE;
            List<string> lstNamed = new List<string>();
            // Each name-edit commit raises OnAddPreset with "index. name", giving "3. Gate" and
            // then "2. Lobby".
            form.OnAddPreset += (s, e) => lstNamed.Add(s.ToString());
            form.Show();
            form.OnResponse(ResObj);

            Assert.Equal(3u, form.AddPresetList().m_nIndex);
            NameEditor(form, "Gate");
            Select(form, 2);
            form.ModifyPreset();
            NameEditor(form, "Lobby");
            Select(form, 4);
            // Deleting asks for confirmation; the timer answers IDS_CMS_DELETE_PRESET_MSG with
            // Enter.
            Assert.Equal(4u, form.DelPresetList().m_nIndex);
            Select(form, 1);
            PtzCtrl.ListItem selected = form.SelectPreset();

            Assert.Equal(new[] { "3. Gate", "2. Lobby" }, lstNamed);
            Assert.Equal(new[] { "IDS_CMS_DELETE_PRESET_MSG" }, m_lstMessage);
            // After 3 was added and 4 deleted, the list holds UIDs 0 to 3.
            Assert.Equal("0 1 2 3", string.Join(" ", form.PresetScrollList.ListControl.Items.Cast<CustomControls.CustomListItem>().Select(i => i.UID)));
            Assert.Equal("1 P1 1", selected.m_nIndex + " " + selected.m_strName + " " + selected.m_fPan);
        }

        static void Select(CustomPresetForm form, uint nUID)
        {
            // First throws if no list item has that UID.
            form.PresetScrollList.ListControl.PressedItem = form.PresetScrollList.ListControl.Items.Cast<CustomControls.CustomListItem>().First(i => i.UID == nUID);
        }

        static void NameEditor(CustomPresetForm form, string strName)
        {
            // Single throws unless the list holds exactly one TextBox editor at this point.
            form.PresetScrollList.Controls.OfType<TextBox>().Single().Text = strName;
            // EndNameEdit(true) commits the typed name.
            Call(form.PresetScrollList, "EndNameEdit", true);
        }

        [Fact]
        public void DeviceInfo_ListsTheRecorderAndClosesWithItsUuid()
        {
            Recorder recorder = new Recorder(Guid.NewGuid(), Guid.Empty, RECORDER_TYPE.NONE) { Name = "NVR Lobby", PeerAddress = "10.0.0.21", Description = "Front\r\ndoor" };
            recorder.NetInfo.m_strModelName = "NVR-16";
            recorder.NetInfo.SetAddress(ADDRESS_TYPE.LAN_V4, "10.0.0.21");
            recorder.NetInfo.SetPort(ADDRESS_TYPE.LAN_HTTP, 80);
            List<Guid> lstClosed = new List<Guid>();
            DeviceInfoForm form = new DeviceInfoForm(recorder, Screen.PrimaryScreen) { DeleCloseFormV2 = uid => lstClosed.Add(uid) };
            form.FillInfoList(recorder);
            // The expected line shows the description's CR/LF turned into "/" and the name
            // followed by the peer address in brackets.
            Assert.Equal("NVR Lobby(10.0.0.21)|Front/door|NVR-16|IP|10.0.0.21|0|80||Temp", string.Join("|", Field<ListBox>(form, "DeviceInfoList").Items.Cast<object>()));
            // Closing by Enter reports the recorder's Uuid through DeleCloseFormV2.
            form.CloseTitleByEnter();

            // Without a recorder the list stays empty and closing reports no device.
            DeviceInfoForm empty = new DeviceInfoForm(null, Screen.PrimaryScreen) { DeleCloseFormV2 = uid => lstClosed.Add(uid) };
            empty.bViewName2 = true;
            Assert.Empty(Field<ListBox>(empty, "DeviceInfoList").Items);
            // Built with a null recorder, the form reports Guid.Empty on close and still ends with
            // OK.
            empty.CloseTitle();
            Assert.Equal(new[] { recorder.Uuid, Guid.Empty }, lstClosed);
            Assert.Equal(DialogResult.OK, empty.DialogResult);
        }

        [Fact]
        public void Snapshot_SavedWithTextAsJpegOrBmp_MissingFolderAndFullDiskRefused()
        {
            string strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "msgforms-snap-" + Guid.NewGuid())).FullName;
            DisplayInfoForm form = Snapshot("a.jpg", strDir);
            // A missing folder and /proc are both refused with -1, each showing
            // IDS_CMS_NOTENOUGH_STORAGE.
            foreach (string strFolder in new[] { Path.Combine(strDir, "missing"), "/proc" })
            {
                form.FilePath = strFolder;
                Assert.Equal(-1, form.ShowMessagBox());
            }
            form.FilePath = strDir;
            Assert.Equal(0, form.ShowMessagBox());
            // m_nFileFormat 2 makes the second snapshot save as BMP; the first, left as built,
            // saves as JPEG.
            SetField(Snapshot("b.bmp", strDir), "m_nFileFormat", 2).ShowMessagBox();

            Assert.Equal(new[] { "IDS_CMS_NOTENOUGH_STORAGE", "IDS_CMS_NOTENOUGH_STORAGE" }, m_lstMessage);
            using (Bitmap jpeg = new Bitmap(Path.Combine(strDir, "a.jpg")))
            using (Image bmp = Image.FromFile(Path.Combine(strDir, "b.bmp")))
            {
                Assert.Equal(ImageFormat.Jpeg, jpeg.RawFormat);
                Assert.Equal(ImageFormat.Bmp, bmp.RawFormat);
                // The camera name is written in white at the top left of the blue picture.
                Assert.Contains(Enumerable.Range(0, 100).SelectMany(x => Enumerable.Range(5, 20).Select(y => jpeg.GetPixel(x, y))), c => c.R > 200 && c.G > 200);
            }
        }

        DisplayInfoForm Snapshot(string strFile, string strDir)
        {
            DisplayInfoForm form = new DisplayInfoForm("Snapshot", true, Screen.PrimaryScreen);
            form.SetBitmapInfo(Picture(), new List<string> { "Camera 1", "2024-05-01 10:00:00" }, Path.Combine(strDir, strFile));
            form.FilePath = strDir;
            // Setting the private check state of the camera-name box makes the camera name drawn
            // onto the saved picture.
            SetField(Field<object>(form, "m_cbCamName"), "Ischeked", true);
            return form;
        }

        /// <summary>
        /// Saving and printing hand their audit-log record to the request delegate. The print goes
        /// to this machine's default printer, a virtual one (cups-pdf).
        /// </summary>
        [Fact]
        public void SnapshotAndPrint_HandTheAuditLogToTheRequestDelegate()
        {
            List<Log> lstLog = new List<Log>();
            // Single throws unless each request carries exactly one Log; only INSERT_LOG is
            // answered with 0, anything else with -1.
            DeleRequest request = (ref RequestObj ReqObj) => { lstLog.Add((Log)ReqObj.m_lstData.Single()); return ReqObj.m_nCommand == REQ_TYPE.INSERT_LOG ? 0 : -1; };
            // These SYSTEM_TIME fields must come back as each log's m_tLocalTime, with minutes and
            // seconds zero.
            SYSTEM_TIME time = new SYSTEM_TIME { wYear = 2024, wMonth = 5, wDay = 1, wHour = 10 };
            Guid uid = Guid.NewGuid(), devUid = Guid.NewGuid();

            DisplayInfoForm.DisplayInfoFormEx capture = new DisplayInfoForm.DisplayInfoFormEx("Snapshot", true, Screen.PrimaryScreen, request, time, uid, devUid);
            capture.SetBitmapInfo(Picture(), new List<string> { "Camera 1" }, Path.Combine(Path.GetTempPath(), "msgforms-test-log.jpg"));
            capture.FilePath = Path.GetTempPath();
            capture.ShowMessagBox();

            DisplayInfoForm.DisplayInfoFormEx print = new DisplayInfoForm.DisplayInfoFormEx("Print", false, Screen.PrimaryScreen, request, time, uid, devUid) { bPrintForm = true };
            print.SetBitmapInfo(Picture(), time);
            print.Show();
            print.ShowMessagBox();

            // Neither the save nor the print may have shown a message.
            Assert.Empty(m_lstMessage);
            // The save logs DeviceScreenShot and the print logs DevicePrint, in this order.
            Assert.Equal(new[] { LOG_TYPE.DeviceScreenShot, LOG_TYPE.DevicePrint }, lstLog.Select(l => l.m_nType).ToArray());
            Assert.All(lstLog, l => Assert.Equal(uid + " " + devUid + " " + new DateTime(2024, 5, 1, 10, 0, 0), l.Uuid + " " + l.m_DeviceUuid + " " + l.m_tLocalTime));
        }

        static Bitmap Picture()
        {
            // A plain 640x360 SteelBlue picture, so any bright pixel must come from drawn text.
            Bitmap bitmap = new Bitmap(640, 360);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.SteelBlue);
            return bitmap;
        }

        [Fact]
        public void SkinnedTextBoxes_FilterUpperCaseAndPasswordChar()
        {
            Form form = new Form();
            CustomTextBoxEx digits = new CustomTextBoxEx { CharacterSet = "0123456789" };
            CustomTextBoxEx upper = new CustomTextBoxEx { CharacterSet = "abcdefghijklmnopqrstuvwxyz", UpperCaseOnly = true };
            CustomTextBoxEx secret = new CustomTextBoxEx { PasswordChar = '*' };
            form.Controls.AddRange(new Control[] { digits, upper, secret });
            form.Show();
            foreach (CustomTextBoxEx box in new[] { digits, upper, secret })
            {
                foreach (char c in "ab1C2d")
                    Win32API.SendMessage(box.TextBox.Handle, 0x0102, c, 0);
            }

            // From "ab1C2d", digits keep "12"; the upper box keeps a, b, d and upper-cases them,
            // but drops "C" because the lowercase set is checked before upper-casing; the password
            // box keeps everything.
            Assert.Equal(new[] { "12", "ABD", "ab1C2d" }, new[] { digits.Text, upper.Text, secret.Text });
            Assert.Equal('*', secret.TextBox.PasswordChar);
        }

        static void Pump(Func<bool> until, int nTimeout)
        {
            DateTime tEnd = DateTime.Now.AddMilliseconds(nTimeout);
            // Returns when the condition holds or the timeout passes; a timeout is not an error
            // here, so the caller's assert decides.
            while (!until() && DateTime.Now < tEnd)
            {
                // DoEvents runs the answer timer and the forms' own messages between checks.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        static T Field<T>(object obj, string strName)
        {
            // DeclaredOnly looks only at one class per step; Member walks up to the base class
            // that declares the field.
            return (T)Member<FieldInfo>(obj, t => t.GetField(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).GetValue(obj);
        }

        static T SetField<T>(T obj, string strName, object value)
        {
            // Returns the same object so a call can chain on it, as in SetField(Snapshot(...),
            // ...).ShowMessagBox().
            Member<FieldInfo>(obj, t => t.GetField(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).SetValue(obj, value);
            return obj;
        }

        static void Call(object obj, string strName, params object[] args)
        {
            // Only non-public instance methods are found, so a public handler name fails;
            // exceptions thrown by the handler arrive wrapped in TargetInvocationException.
            Member<MethodInfo>(obj, t => t.GetMethod(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Invoke(obj, args);
        }

        /// <summary>
        /// The member of the object's class or of the nearest base class that has it.
        /// </summary>
        static M Member<M>(object obj, Func<Type, M> find) where M : MemberInfo
        {
            // The loop stops only on a match; past System.Object the type becomes null and the
            // lookup throws.
            for (Type type = obj.GetType(); ; type = type.BaseType)
            {
                M member = find(type);
                if (member != null)
                    return member;
            }
        }
    }
}
