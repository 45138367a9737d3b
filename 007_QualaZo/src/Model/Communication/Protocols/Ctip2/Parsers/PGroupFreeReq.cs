/*
 * Top-level parser for a Calls document. Each element name it meets is passed, together with
 * "Calls", through FireFindOtherParserForTag so another registered parser can take over. The loop
 * stops at the closing Calls tag, then always reports a null result and returns true.
 */
using QualaZo.QualaZo_II.Tools;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PGroupFreeReq : Parser
    {
        public PGroupFreeReq()
            : base()
        {
            ParsesNode = "Calls";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool retVal = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    // The XML declaration is handed to the base class's ProcessXMLTag.
                    ProcessXMLTag(xmlReader);
                }
                else
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                    }
                    else
                        if (xmlReader.NodeType == XmlNodeType.EndElement &&
                            xmlReader.Name == ParsesNode)
                        {
                            break;
                        }
            }

            retVal = true;
            FireParseResult(this, new DataEventArgs<object>(null));
            return retVal;
        }
    }
}
