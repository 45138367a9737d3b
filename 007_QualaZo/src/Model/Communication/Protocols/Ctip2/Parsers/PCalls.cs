/*
 * Parses a "Calls" node. It reads forward to the matching end tag and hands each child element to
 * other parsers through an event, then reports a null result.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    //<Calls Version="1" Session="200000000" Id="14" Type="Missed" Total="1">
    //<Call No="1" Size="11">202</Call>
    //</Calls>
    internal class PCalls : Parser
    {
        public PCalls()
        {
            // The node name this parser claims. It is also the end tag that stops the read loop.
            this.ParsesNode = "Calls";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ret = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    this.ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Child elements are not read here. Each one raises an event carrying this
                    // node's name and the child's name.
                    this.FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(this.ParsesNode, xmlReader.Name));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the closing "Calls" tag ends the loop; other end tags are skipped.
                    if (xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }
            }

            // Success is reported once the reader stops, whether by the end tag or end of input.
            // The event always carries null data.
            ret = true;
            this.FireParseResult(this, new DataEventArgs<object>(null));

            return ret;
        }
    }
}
