/*
 * Handles a Service element by processing an XML declaration when one appears. Each child element
 * is passed on by raising FindOtherParserForTag with ("Service", tag name). It stops at the
 * closing Service tag and then fires a null result. No ParentNode is set.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PService : Parser
    {
        public PService()
        {
            
            this.ParsesNode = "Service";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    this.ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Child content is not read here; the handler of this event decides which
                    // parser takes the tag.
                    this.FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(this.ParsesNode, xmlReader.Name));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }
            }

            // Fires null and returns true even when input ends before the closing Service tag.
            result = true;
            FireParseResult(this, new DataEventArgs<object>(null));

            return result;

        }
    }
}
