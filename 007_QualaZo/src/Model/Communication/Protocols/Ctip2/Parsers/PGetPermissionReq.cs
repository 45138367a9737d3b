/*
 * Reads a "Sync" node element by element until its closing tag or the end of input. The XML
 * declaration goes to ProcessXMLTag, and each start element is handed to other parsers by event.
 * Parse then always reports a null result and returns true.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PGetPermissionReq : Parser
    {
        public PGetPermissionReq()
        {
            this.ParsesNode = "Sync";
        }

        protected override bool Parse(System.Xml.XmlTextReader xmlReader)
        {
            bool result = false;
            xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Element content is never read here. The event carries this parser's node
                    // name and the element's name, so another parser can take that tag.
                    this.FireFindOtherParserForTag(this, new QualaZo.QualaZo_II.Tools.DataEventMultiArgs<string, string>(this.ParsesNode, xmlReader.Name));
                }
                else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.Name == this.ParsesNode)
                {
                    break;
                }
            }

            // This is reached after a break at the end tag or after the input runs out, so both
            // cases count as success.
            result = true;
            this.FireParseResult(this, new QualaZo.QualaZo_II.Tools.DataEventArgs<object>(null));

            return result;
        }
    }
}
