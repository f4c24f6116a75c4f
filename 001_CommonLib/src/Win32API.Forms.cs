using System;
using System.IO;
using System.Reflection;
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
        /// the folder does not exist.
        /// </summary>
        public static bool GetDiskFreeSpaceEx(string strDirectory, out ulong nFreeBytesAvailable, out ulong nTotalBytes, out ulong nTotalFreeBytes)
        {
            nFreeBytesAvailable = nTotalBytes = nTotalFreeBytes = 0;
            if (string.IsNullOrEmpty(strDirectory) || !Directory.Exists(strDirectory))
                return false;

            // The drive is the one whose root is the longest start of the full path.
            string strFull = Path.GetFullPath(strDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            DriveInfo drive = null;
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                string strRoot = info.RootDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (strFull.StartsWith(strRoot, StringComparison.OrdinalIgnoreCase) && (drive == null || strRoot.Length > drive.RootDirectory.FullName.Length))
                    drive = info;
            }
            if (drive == null || !drive.IsReady)
                return false;

            nFreeBytesAvailable = (ulong)drive.AvailableFreeSpace;
            nTotalBytes = (ulong)drive.TotalSize;
            nTotalFreeBytes = (ulong)drive.TotalFreeSpace;
            return true;
        }
    }
}
