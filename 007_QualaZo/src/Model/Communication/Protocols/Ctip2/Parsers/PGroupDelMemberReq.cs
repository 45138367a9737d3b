/*
 * Consumes a "Calls" node. It hands the XML declaration to ProcessXMLTag and each nested element
 * name to FireFindOtherParserForTag, and stops at the closing Calls tag. It then raises a result
 * whose data is null and returns true.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
   internal class PGroupDelMemberReq : Parser
    {
        public PGroupDelMemberReq()
        {
            ParsesNode ="Calls";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool isParsed = false;

            // Whitespace is turned off before the first Read, so only structural nodes reach the
            // checks below.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // The args pair this parser's node name with the child element's name, so the
                    // child can be handled elsewhere.
                    FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) &&
                    (xmlReader.Name == ParsesNode))
                {
                    // End tags with any other name are passed over, so only the Calls end tag ends
                    // the loop.
                    break;
                }
            }

            // No failure path exists here, so the method returns true even if input ran out before
            // the end tag.
            isParsed = true;            
                
            FireParseResult(this, new DataEventArgs<object>(null));

            return isParsed;
        }


        }
    }
