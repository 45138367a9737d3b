/*
 * Reads a Status message body from an XML reader until the closing Status tag, passing the XML
 * declaration to ProcessXMLTag and each start element to FireFindOtherParserForTag, then reports a
 * result with a null payload.
 */
using System.Xml;
using log4net;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Status
{
    /// <summary>
    /// Осуществляет пасинг сообщения со статусом станции
    /// </summary>
    class Status : Parser
    {
        public Status()
            : base()
        {
            ParsesNode = "Status";
        }

        #region Parser Members

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                    continue;
                }

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Sent as a pair of this parser's node name and the child tag's name.
                    FireFindOtherParserForTag(
                        this, new DataEventMultiArgs<string,string>(ParsesNode,xmlReader.Name));
                    continue;
                }

                // End tags of other elements are ignored, so without a closing Status tag the loop
                // runs to the end of input.
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                    if (xmlReader.Name == ParsesNode)
                        break;
            }
            // True is returned even when no closing tag was found.
            result =true;
            FireParseResult(this, new DataEventArgs<object>(null));
            return result;

        }
        #endregion

    }

}
