/*
 * Reads a "Log" node from the reader until its matching end tag or the end of input. The XML
 * declaration goes to ProcessXMLTag, and nested elements are offered to other parsers. Completion
 * is reported as a null result.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PGetSalt : Parser
    {
        public PGetSalt()
        {
            ParsesNode = "Log";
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
                    // No values are extracted here. Each element name is passed on together with
                    // "Log", so the parsing manager can find a parser for it.
                    FireFindOtherParserForTag(this, new QualaZo.QualaZo_II.Tools.DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                }
                else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                {
                    break;
                }
            }
            // Parse has no failing path: even a truncated node returns true and fires the null
            // result.
            result = true;
            this.FireParseResult(this, new QualaZo.QualaZo_II.Tools.DataEventArgs<object>(null));

            return result;
        }
    }
}
