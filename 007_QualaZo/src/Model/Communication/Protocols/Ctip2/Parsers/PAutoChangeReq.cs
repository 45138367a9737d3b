/*
 * Handles a Sync element by processing an XML declaration when one appears and handing each child
 * element to another parser. For each child it raises FindOtherParserForTag with the pair ("Sync",
 * tag name). It stops at the closing Sync tag and then fires a null result. No ParentNode is set.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PAutoChangeReq : Parser
    {
        public PAutoChangeReq()
        {
            
            this.ParsesNode = "Sync";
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
                    // The pair of this node's name and the child tag matches the
                    // ParentNode/ParsesNode pairs other parsers declare.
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

            // The null result and true are returned whether or not the closing Sync tag was
            // actually reached.
            result = true;
            this.FireParseResult(this, new DataEventArgs<object>(null));

            return result;
        }
    }
}
