/*
 * Top-level parser for a Sync document. It hands every element name it meets, paired with "Sync",
 * to FireFindOtherParserForTag, so nested content is parsed by other registered parsers. Once the
 * closing Sync tag or the end of input is reached, it reports a null result and returns true.
 */
using QualaZo.QualaZo_II.Tools;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PSyncReq : Parser
    {
        public PSyncReq()
            : base()
        {
            ParsesNode = "Sync";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool retVal = false;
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
                        if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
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
