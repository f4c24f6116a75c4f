using System;
using System.IO;

namespace CommonLib
{
    /// <summary>
    /// The program's switches in Config.ini beside the program ("[CONFIG]" then "KEY=VALUE" lines);
    /// a missing file or key leaves the default.
    /// </summary>
    public static partial class INI_VALUE
    {
        /// <summary>
        /// Live streams that stop delivering frames are closed and opened again.
        /// </summary>
        public static bool CHECK_MEDIA_STATUS = true;
        /// <summary>
        /// Several cameras may talk at once.
        /// </summary>
        public static bool MULTI_TALK = false;

        public static void ReadIniConfig()
        {
            string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini");
            if (!File.Exists(strPath))
                return;
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                string[] arrPair = strLine.Split(new char[] { '=' }, 2);
                if (arrPair.Length < 2)
                    continue;
                if (arrPair[0].Trim() == "CHECK_MEDIA_STATUS")
                    CHECK_MEDIA_STATUS = arrPair[1].Trim() == "1";
                else if (arrPair[0].Trim() == "MULTI_TALK")
                    MULTI_TALK = arrPair[1].Trim() == "1";
            }
        }
    }
}
