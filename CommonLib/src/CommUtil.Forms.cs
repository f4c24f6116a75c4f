using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using CommonLib.Control;
using Microsoft.Win32;

namespace CommonLib
{
    /// <summary>
    /// The helpers the dialogs use: the product's registry values, placing a form on a monitor,
    /// fonts and this machine's addresses.
    /// </summary>
    public static partial class CommUtil
    {
        /// <summary>
        /// The product's registry key under the current user; each section is a sub key of it.
        /// </summary>
        const string REG_ROOT = @"Software\SSM\";

        /// <summary>
        /// An empty string when the section or the value is missing.
        /// </summary>
        public static string GetRegValueEx(string strSection, string strKey)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT + strSection))
            {
                object value = (key == null) ? null : key.GetValue(strKey);
                return (value == null) ? "" : value.ToString();
            }
        }

        /// <summary>
        /// 0 when the value is missing or is not a number.
        /// </summary>
        public static int GetRegIntValueEx(string strSection, string strKey)
        {
            int nValue;
            int.TryParse(GetRegValueEx(strSection, strKey), out nValue);
            return nValue;
        }

        /// <summary>
        /// Values are stored as text; the section is created when missing.
        /// </summary>
        public static void SetRegValueEx(string strSection, string strKey, string strValue)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT + strSection))
            {
                key.SetValue(strKey, strValue ?? "");
            }
        }

        /// <summary>
        /// The local XML DB file: the value COMMON\DBFilePath, or LocalDB.xml beside the program.
        /// </summary>
        public static string GetDBFilePathRegValue()
        {
            string strPath = GetRegValueEx("COMMON", "DBFilePath");
            return (strPath == "") ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalDB.xml") : strPath;
        }

        /// <summary>
        /// Centres the form in the working area of the screen; a null screen means the primary one.
        /// </summary>
        public static void FormLocate_MonitorCenter(Form form, Screen screen)
        {
            Rectangle rcArea = (screen ?? Screen.PrimaryScreen).WorkingArea;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(rcArea.X + (rcArea.Width - form.Width) / 2, rcArea.Y + (rcArea.Height - form.Height) / 2);
        }

        public static string GetDefaultFont()
        {
            return "Tahoma";
        }

        public static Size MeasureString(string strText, Font font)
        {
            return TextRenderer.MeasureText(strText ?? "", font);
        }

        /// <summary>
        /// The MAC addresses of this machine's network cards other than loopback, as "02:FC:00:00:00:01".
        /// </summary>
        public static List<string> GetMacAddressList()
        {
            List<string> lstMac = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    lstMac.Add(BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes()).Replace('-', ':'));
            }
            return lstMac;
        }

        /// <summary>
        /// This machine's IPv4 addresses, loopback included.
        /// </summary>
        public static List<string> GetIPAddressList()
        {
            List<string> lstIP = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                        lstIP.Add(info.Address.ToString());
                }
            }
            return lstIP;
        }

        /// <summary>
        /// An INSERT_LOG request holding one audit-log record of what the user did to a channel at
        /// the given local time; the caller sends it.
        /// </summary>
        public static RequestObj InsertCustomLog(SYSTEM_TIME sysTime, LOG_TYPE nLogType, Guid nUID, Guid nDevUID)
        {
            Log log = new Log(nLogType);
            log.Uuid = nUID;
            log.m_DeviceUuid = nDevUID;
            log.m_strName = "DEVICE";
            log.m_tLocalTime = new DateTime(sysTime.wYear, sysTime.wMonth, sysTime.wDay, sysTime.wHour, sysTime.wMinute, sysTime.wSecond, DateTimeKind.Local);
            log.m_tTime = log.m_tLocalTime.ToUniversalTime();

            RequestObj ReqObj = new RequestObj(REQ_TYPE.INSERT_LOG);
            ReqObj.m_lstData.Add(log);
            return ReqObj;
        }
    }
}
