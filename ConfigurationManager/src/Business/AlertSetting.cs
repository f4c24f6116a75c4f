using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows;
using XmlLib;
using CommonLib;


namespace ConfigurationManager.Business
{
}
