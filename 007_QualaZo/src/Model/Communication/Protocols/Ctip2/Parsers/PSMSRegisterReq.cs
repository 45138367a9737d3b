/*
 * Walks an SMS element without reading any values itself. An XML declaration goes to
 * ProcessXMLTag, and each element name is handed, together with the SMS node name, to
 * FireFindOtherParserForTag so that another parser can take it. Parsing stops at the closing SMS
 * tag, always reports a null result and returns true.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    class PSMSRegisterReq : Parser
    {
        public PSMSRegisterReq()
        {
            ParsesNode = "SMS";
        }
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool bRetVal = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));

                }
                else
                if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                {
                    break;
                }
            }
            bRetVal = true;
            FireParseResult(this, new DataEventArgs<object>(null));

            return bRetVal;
        }
    }
}
