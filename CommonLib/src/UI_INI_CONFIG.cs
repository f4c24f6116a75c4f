using System;
using System.Collections.Generic;
using System.IO;

namespace CommonLib
{
    /// <summary>
    /// The screens' settings in UI_Config.ini beside the program: "[SECTION]" lines followed by
    /// "KEY=VALUE" lines, as Windows' profile calls read and write them.
    /// </summary>
    public static class UI_INI_CONFIG
    {
        static readonly object m_objLock = new object();

        static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UI_Config.ini"); }
        }

        /// <summary>
        /// An empty string when the file, the section or the key is missing.
        /// </summary>
        public static string GetInitValue(string strSection, string strKey)
        {
            lock (m_objLock)
            {
                List<string> lstLine = ReadLines();
                int nLine = FindKey(lstLine, strSection, strKey);
                return (nLine < 0) ? "" : lstLine[nLine].Substring(lstLine[nLine].IndexOf('=') + 1).Trim();
            }
        }

        /// <summary>
        /// Replaces the key's value, adding the key or the section when missing.
        /// </summary>
        public static void SetIniValue(string strSection, string strKey, string strValue)
        {
            lock (m_objLock)
            {
                List<string> lstLine = ReadLines();
                int nLine = FindKey(lstLine, strSection, strKey);
                string strEntry = strKey + "=" + strValue;
                if (nLine >= 0)
                {
                    lstLine[nLine] = strEntry;
                }
                else
                {
                    int nSection = lstLine.FindIndex(l => l.Trim().Equals("[" + strSection + "]", StringComparison.OrdinalIgnoreCase));
                    if (nSection < 0)
                    {
                        lstLine.Add("[" + strSection + "]");
                        nSection = lstLine.Count - 1;
                    }
                    lstLine.Insert(nSection + 1, strEntry);
                }
                File.WriteAllLines(FilePath, lstLine);
            }
        }

        static List<string> ReadLines()
        {
            return File.Exists(FilePath) ? new List<string>(File.ReadAllLines(FilePath)) : new List<string>();
        }

        /// <summary>
        /// The line of the key inside the section, or -1. Names match without regard to case.
        /// </summary>
        static int FindKey(List<string> lstLine, string strSection, string strKey)
        {
            bool bInSection = false;
            for (int i = 0; i < lstLine.Count; i++)
            {
                string strLine = lstLine[i].Trim();
                if (strLine.StartsWith("["))
                    bInSection = strLine.Equals("[" + strSection + "]", StringComparison.OrdinalIgnoreCase);
                else if (bInSection && strLine.Contains("=") && strLine.Substring(0, strLine.IndexOf('=')).Trim().Equals(strKey, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
