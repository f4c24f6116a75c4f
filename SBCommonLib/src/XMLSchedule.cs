using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CommonLib;

namespace SBCommonLib
{
    /// <summary>
    /// The scheduled-backup service's XML files, beside the local DB file: the job list
    /// (ScheduleBackup.xml) and the options the service logs in with (ScheduleBackupLogin.xml).
    /// </summary>
    public class XMLSchedule
    {
        private readonly string m_strBackupListPath;
        private readonly string m_strLoginPath;

        public XMLSchedule()
        {
            string strFolder = CommUtil.GetDBPath();
            m_strBackupListPath = Path.Combine(strFolder, "ScheduleBackup.xml");
            m_strLoginPath = Path.Combine(strFolder, "ScheduleBackupLogin.xml");
        }

        /// <summary>
        /// The stored jobs; none when the file is missing or unreadable.
        /// </summary>
        public List<SBBackupListItemXML> GetXMLBackupListFromConfMan()
        {
            return Load<List<SBBackupListItemXML>>(m_strBackupListPath) ?? new List<SBBackupListItemXML>();
        }

        public SBBackupList ConvSBBackupList(SBBackupListItemXML item)
        {
            SBBackupList list = new SBBackupList();
            foreach (System.Reflection.FieldInfo field in typeof(SBBackupList).GetFields())
                field.SetValue(list, field.GetValue(item));
            return list.Copy();
        }

        public void SaveBackupListXml(List<SBBackupList> lstBackupList)
        {
            Save(m_strBackupListPath, lstBackupList.Select(ToItem).ToList());
        }

        /// <summary>
        /// Takes the devices out of every job, then drops the entries of devices left in none.
        /// </summary>
        public void DeleteDeviceUID(List<Guid> lstDeviceUID)
        {
            List<SBBackupListItemXML> lstItem = GetXMLBackupListFromConfMan();
            foreach (SBBackupListItemXML item in lstItem)
                item.m_lstSBAssignTable.RemoveAll(t => lstDeviceUID.Contains(t.m_nDeviceUID));
            Save(m_strBackupListPath, lstItem);
        }

        public void SetLoginXml(SBOption option)
        {
            Save(m_strLoginPath, option);
        }

        /// <summary>
        /// The stored options; defaults when the file is missing.
        /// </summary>
        public SBOption GetSBOption()
        {
            return Load<SBOption>(m_strLoginPath) ?? new SBOption();
        }

        /// <summary>
        /// Writes an empty job list to the file named, or to the usual one when the name is empty.
        /// </summary>
        public void CreateInitScheduleBackupXMLFile(string strPath)
        {
            Save(string.IsNullOrEmpty(strPath) ? m_strBackupListPath : strPath, new List<SBBackupListItemXML>());
        }

        public void CreateInitLoginXMLFile()
        {
            Save(m_strLoginPath, new SBOption());
        }

        private static SBBackupListItemXML ToItem(SBBackupList list)
        {
            SBBackupListItemXML item = new SBBackupListItemXML();
            SBBackupList copy = list.Copy();
            foreach (System.Reflection.FieldInfo field in typeof(SBBackupList).GetFields())
                field.SetValue(item, field.GetValue(copy));
            return item;
        }

        private static T Load<T>(string strPath) where T : class
        {
            if (!File.Exists(strPath))
                return null;
            try
            {
                using (FileStream stream = File.OpenRead(strPath))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private static void Save<T>(string strPath, T obj)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strPath)));
            using (FileStream stream = File.Create(strPath))
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
        }
    }
}
