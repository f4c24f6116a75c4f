using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using CommonLib.Control;

namespace CommonLib
{
    /// <summary>
    /// The client's local XML DB: one file whose root holds a record per kind, such as the last
    /// log-in.
    /// </summary>
    public class XMLManager
    {
        private string m_strPath;

        public XMLManager(string strPath)
        {
            m_strPath = strPath;
        }

        /// <summary>
        /// Replaces the stored log-in record; the file and its folder are created when missing.
        /// </summary>
        public void InsertLogInInfo(LogInInfo info)
        {
            XDocument doc = File.Exists(m_strPath) ? XDocument.Load(m_strPath) : new XDocument(new XElement("LocalDB"));
            doc.Root.Elements(typeof(LogInInfo).Name).Remove();

            XDocument record = new XDocument();
            using (var writer = record.CreateWriter())
                new XmlSerializer(typeof(LogInInfo)).Serialize(writer, info);
            doc.Root.Add(record.Root);

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_strPath)));
            doc.Save(m_strPath);
        }

        /// <summary>
        /// The stored log-in record; null when the file or the record is missing.
        /// </summary>
        public LogInInfo GetLogInInfo()
        {
            if (!File.Exists(m_strPath))
                return null;
            XElement record = XDocument.Load(m_strPath).Root.Element(typeof(LogInInfo).Name);
            if (record == null)
                return null;
            using (var reader = record.CreateReader())
                return (LogInInfo)new XmlSerializer(typeof(LogInInfo)).Deserialize(reader);
        }
    }
}
