using System;
using System.IO;
using System.Xml.Serialization;

namespace XmlLib
{
    /// <summary>
    /// Turns objects into XML text and back with XmlSerializer; used for the XML that recording
    /// servers exchange inside MediaServerConfig.
    /// </summary>
    public class XMLSerializeManager
    {
        public static string SerializeString<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Gives null (default of T) when the text is not XML of T, so callers can test the result.
        /// </summary>
        public static T DeserializeObject<T>(string strXml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            try
            {
                using (StringReader reader = new StringReader(strXml))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
        }
    }
}
