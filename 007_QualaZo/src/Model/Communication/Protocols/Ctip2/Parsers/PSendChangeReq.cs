/*
 * Walks a Sync document and hands each element it meets to another parser through
 * FireFindOtherParserForTag, with Sync as the parent. Any XML declaration goes to ProcessXMLTag.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    class PSendChangeReq : Parser
    {
        public PSendChangeReq()
        {
            this.ParsesNode = "Sync";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            // czyta caly dokument
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(this.ParsesNode, xmlReader.Name));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == this.ParsesNode)
                {
                    break;
                }
            }

            // Reached whether the loop stops at the closing Sync tag or the input simply ends, so
            // Parse always returns true and reports a null result.
            result = true;
            FireParseResult(this, new DataEventArgs<object>(null));

            return result;
        }
    }
}
