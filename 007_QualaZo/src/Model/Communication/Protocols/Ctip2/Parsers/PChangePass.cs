/*
 * Parses a "Log" node by reading forward until its closing tag. The XML declaration goes to
 * ProcessXMLTag, and each element name is offered to other parsers through
 * FireFindOtherParserForTag. A null result is then fired and success is reported.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PChangePass : Parser
    {        
        public PChangePass()
        {
            ParsesNode = "Log";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool isParsed = false;

            // Skipping whitespace nodes means each Read lands on a declaration, element or end
            // tag.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) &&
                    (xmlReader.Name == ParsesNode))
                {
                    // Stopping at the node's own end tag leaves the reader positioned for whatever
                    // follows.
                    break;
                }
            }

            // This is set to true whether the loop ended at the Log end tag or at the end of
            // input.
            isParsed = true;            
                
            FireParseResult(this, new DataEventArgs<object>(null));

            return isParsed;
        }
    }
}
