using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// The window and disk calls of the dialogs, done through Windows Forms and the file system so
    /// that they work the same on every platform.
    /// </summary>
    public static partial class Win32API
    {
        /// <summary>
        /// Takes the mouse capture from every control of the open forms.
        /// </summary>
        public static bool ReleaseCapture()
        {
            foreach (Form form in Application.OpenForms)
                ReleaseCapture(form);
            return true;
        }

        static void ReleaseCapture(System.Windows.Forms.Control ctrl)
        {
            ctrl.Capture = false;
            foreach (System.Windows.Forms.Control child in ctrl.Controls)
                ReleaseCapture(child);
        }

        /// <summary>
        /// Hands the message to the window procedure of the control that owns the handle and
        /// returns its result; 0 for a handle no control owns.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int nMsg, int wParam, int lParam)
        {
            System.Windows.Forms.Control ctrl = System.Windows.Forms.Control.FromHandle(hWnd);
            if (ctrl == null)
                return 0;
            object[] args = { Message.Create(hWnd, nMsg, (IntPtr)wParam, (IntPtr)lParam) };
            typeof(System.Windows.Forms.Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ctrl, args);
            return (int)((Message)args[0]).Result;
        }

        public static bool SetWindowText(IntPtr hWnd, string strText)
        {
            System.Windows.Forms.Control ctrl = System.Windows.Forms.Control.FromHandle(hWnd);
            if (ctrl == null)
                return false;
            ctrl.Text = strText;
            return true;
        }

        /// <summary>
        /// Space on the drive that holds the folder, as Windows reports it: false and all zero when
        /// the folder does not exist. Elsewhere the file system of the folder is asked (statvfs).
        /// </summary>
        public static bool GetDiskFreeSpaceEx(string strDirectory, out ulong nFreeBytesAvailable, out ulong nTotalBytes, out ulong nTotalFreeBytes)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return GetDiskFreeSpaceExW(strDirectory, out nFreeBytesAvailable, out nTotalBytes, out nTotalFreeBytes);

            STATVFS stat;
            bool bOK = statvfs(strDirectory, out stat) == 0;
            nFreeBytesAvailable = bOK ? stat.f_bavail * stat.f_frsize : 0;
            nTotalBytes = bOK ? stat.f_blocks * stat.f_frsize : 0;
            nTotalFreeBytes = bOK ? stat.f_bfree * stat.f_frsize : 0;
            return bOK;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern bool GetDiskFreeSpaceExW(string strDirectory, out ulong nFreeBytesAvailable, out ulong nTotalBytes, out ulong nTotalFreeBytes);

        /// <summary>
        /// struct statvfs of 64-bit Linux: eleven longs, then six spare ints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 112)]
        struct STATVFS
        {
            public ulong f_bsize, f_frsize, f_blocks, f_bfree, f_bavail, f_files, f_ffree, f_favail, f_fsid, f_flag, f_namemax;
        }

        [DllImport("libc", SetLastError = true)]
        static extern int statvfs(string strPath, out STATVFS stat);
    }
}
