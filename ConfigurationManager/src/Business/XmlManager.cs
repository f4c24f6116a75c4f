/*
 * Holds two parameterless void methods, MakeXml and ParseXml, each with an empty body.
 */
namespace ConfigurationManager.Business
{
    class XmlManager
    {
        public void MakeXml()
        {
        }

        public void ParseXml()
        {
        }
    }
}
