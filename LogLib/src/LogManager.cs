using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace LogLib
{
    /// <summary>
    /// Writes debug lines, each with its time and level, to a daily log file and to the console (a
    /// program without a console drops the console copy). The folder is the appSettings value
    /// LOG_FOLDER of the program's .config, relative to the program; unset, the Log folder beside it.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Level names some callers pass in place of a level enum.
        /// </summary>
        public const LOG_LEVEL INFO = LOG_LEVEL.INFO;
        public const LOG_LEVEL INFORM = LOG_LEVEL.INFO;
        public const LOG_LEVEL DEC = LOG_LEVEL.DEBUG;
        public const DEBUG_LEVEL ERROR = DEBUG_LEVEL.ERROR;

        /// <summary>
        /// Levels the configuration program casts to int.
        /// </summary>
        public enum LOG_TYPE
        {
            DEBUG,
        }

        private static readonly object m_objLock = new object();
        private static string m_strFilePrefix;

        /// <summary>
        /// Reads the folder setting and creates the folder. The first line written calls it when
        /// the program has not.
        /// </summary>
        public static void Init()
        {
            string strFolder = ConfigurationManager.AppSettings["LOG_FOLDER"];
            strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrEmpty(strFolder) ? "Log" : strFolder);
            Directory.CreateDirectory(strFolder);
            lock (m_objLock)
                m_strFilePrefix = Path.Combine(strFolder, Process.GetCurrentProcess().ProcessName + "_");
        }

        public static void OutputDebugString(string strMsg)
        {
            Write("-", null, strMsg, null);
        }

        public static void OutputDebugString(string strMsg, SUB_LOG_TYPE nSubType)
        {
            Write("-", null, strMsg, nSubType);
        }

        /// <summary>
        /// Sender names the writing object (null for none); SubType is a sub-type enum or a text.
        /// </summary>
        public static void OutputDebugString(int nLevel, object Sender, string strMsg, object SubType = null)
        {
            Write(nLevel.ToString(), Sender, strMsg, SubType);
        }

        /// <summary>
        /// The level is any of the level enums (LOG_LEVEL, DEBUG_LEVEL, LOG_SYS_TYPE, ...) and is
        /// written by name.
        /// </summary>
        public static void OutputDebugString(Enum nLevel, object Sender, string strMsg, object SubType = null)
        {
            Write(nLevel.ToString(), Sender, strMsg, SubType);
        }

        private static void Write(string strLevel, object Sender, string strMsg, object SubType)
        {
            DateTime tNow = DateTime.Now;
            string strLine = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}]{2}{3} {4}", tNow, strLevel,
                SubType == null ? "" : " [" + SubType + "]", Sender == null ? "" : " " + Sender.GetType().Name, strMsg);

            if (m_strFilePrefix == null)
                Init();
            lock (m_objLock)
            {
                File.AppendAllText(m_strFilePrefix + tNow.ToString("yyyyMMdd") + ".log", strLine + Environment.NewLine);
                Console.WriteLine(strLine);
            }
        }
    }
}
