using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace CommonLib
{
    /// <summary>
    /// The helpers the client's system manager uses: install and DB folders, the OS language and
    /// the memory check.
    /// </summary>
    public static partial class CommUtil
    {
        /// <summary>
        /// The most private memory the client may hold before it refuses to open more windows.
        /// </summary>
        const long MAX_PRIVATE_MEMORY = 1500L * 1024 * 1024;

        /// <summary>
        /// Reads the value named by "section\key" under the product's registry key into strValue;
        /// false (strValue unchanged) when it is missing.
        /// </summary>
        public static bool GetRegValue(string strPath, ref string strValue)
        {
            int nSplit = strPath.LastIndexOf('\\');
            string strRead = GetRegValueEx(strPath.Substring(0, Math.Max(nSplit, 0)), strPath.Substring(nSplit + 1));
            if (strRead == "")
                return false;
            strValue = strRead;
            return true;
        }

        /// <summary>
        /// The install folder: the value COMMON\InstallPath, or the program's folder.
        /// </summary>
        public static string GetInstPathRegValue()
        {
            string strPath = GetRegValueEx("COMMON", "InstallPath");
            return (strPath == "") ? AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') : strPath;
        }

        /// <summary>
        /// The folder of the local DB file, where configuration backups are packed and unpacked.
        /// </summary>
        public static string GetDBPath()
        {
            return Path.GetDirectoryName(GetDBFilePathRegValue());
        }

        /// <summary>
        /// The product language of the OS's UI culture; English when the product has none.
        /// </summary>
        public static LANGUAGE_TYPE GetOSLanguage()
        {
            LANGUAGE_TYPE nLanguage;
            string strCode = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName.ToUpper();
            return Enum.TryParse(strCode, out nLanguage) ? nLanguage : LANGUAGE_TYPE.EN;
        }

        /// <summary>
        /// True while the process holds less private memory than the client allows; bCollect
        /// collects garbage first.
        /// </summary>
        public static bool CheckMemory(bool bCollect)
        {
            if (bCollect)
                GC.Collect();
            using (Process proc = Process.GetCurrentProcess())
                return proc.PrivateMemorySize64 < MAX_PRIVATE_MEMORY;
        }
    }
}
