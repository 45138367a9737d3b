/*
 * Parser for the "Calls" node: it skips through that node's content until its end tag, delegates
 * each element to another parser, and then reports a result with no data.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    class PCreateGroupReq : Parser
    {
        public PCreateGroupReq()
        {
            ParsesNode = "Calls";
        }

        #region Overrides of Parser

        protected override bool Parse(XmlTextReader xmlReader)
        {
            var res = false;
			xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Every element found, nested ones included, is passed on by name so another
                    // parser can handle it; this parser reads no values itself.
                    FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
				}
				else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
				{
                    break;
				}
            }
            res = true;
            FireParseResult(this, new DataEventArgs<object>(null));
            return res;
        }
        #endregion
    }
}
