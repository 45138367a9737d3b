using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// This parser is used for parsing and allocation of "SMS" ctip2 requests. 
    /// </summary>
    class PSMSAcknowledgeAckReq : Parser
    {
        /// <summary>
        /// Default contructor initializes "SMS" as parses node.
        /// </summary>
        public PSMSAcknowledgeAckReq()
        {
            ParsesNode = "SMS";
        }
        /// <summary>
        /// This method is a implementation of virtual function that allows parse and allocate each parameters of sms in 
        /// incoming request.
        /// </summary>
        /// <param name="xmlReader">Pointer to xml view of request</param>
        /// <returns>true- if method works propertly<br></br>
        /// false- id method do not work properly</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ok = false;

            // Whitespace is skipped, so text content between tags never reaches the loop.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Each child of "SMS" is handed to listeners by name. Parsing its contents is
                    // left to whichever parser picks it up.
                    FireFindOtherParserForTag(this,
                        (new QualaZo_II.Tools.DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name)));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // The loop ends at the matching "SMS" end tag or at the end of input. Either
                    // way the null result below is raised.
                    if (xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }
            }

            ok = true;
            // The result is always null and true is always returned.
            FireParseResult(this, new DataEventArgs<object>(null));

            return ok;
        }
    }
}
