/*
 * Parses a "Log" node. It reads until the closing Log tag or until the input ends. The XML
 * declaration goes to ProcessXMLTag, and each child element name is offered to other parsers.
 * After the loop it reports a result with null data and returns true.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    using QualaZo.QualaZo_II.Tools;
    using System.Xml;

    internal class PSetVoIPMode : Parser
    {
        public PSetVoIPMode()
        {
            base.ParsesNode = "Log";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool flag = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    base.ProcessXMLTag(xmlReader);
                    continue;
                }
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    base.FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(base.ParsesNode, xmlReader.Name));
                    continue;
                }
                if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == base.ParsesNode))
                {
                    break;
                }
            }
            // This is set on both exits, whether the closing tag was found or the reader ran out.
            flag = true;
            base.FireParseResult(this, new DataEventArgs<object>(null));
            return flag;
        }
    }
}
