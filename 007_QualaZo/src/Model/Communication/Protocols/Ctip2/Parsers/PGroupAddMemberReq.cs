using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// This parser is used for parsing and allocation of child group calls in GROUP_ADD_MEMBER.Req request send 
    /// by the ctip2 server side. The system use this parser to parse "Calls" in  GROUP_ADD_MEMBER.Req request. 
    /// </summary>
    class PGroupAddMemberReq : Parser
    {
        /// <summary>
        /// Default constuctor initializes "Calls" as parses node.
        /// </summary>
        public PGroupAddMemberReq()
        {
            ParsesNode = "Calls";

        }

        /// <summary>
        /// This method is a implementation of virtual function that allows parse and allocate parameters of all child 
        /// group calls in incoming G<span></span>ROUP_ADD_MEMBER.Req request.
        /// </summary>
        /// <param name="xmlReader">Pointer to xml view of request</param>
        /// <returns>true- if method works propertly<br></br>
        /// false- id method do not work properly</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ok = false;

            // Whitespace nodes are skipped, so only declarations, elements and end tags are seen.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Every element under "Calls", including nested ones, is offered to other
                    // parsers with "Calls" as the parent.
                    FireFindOtherParserForTag(this,
                        (new QualaZo_II.Tools.DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name)));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the matching "Calls" end tag stops the scan. The end of input also
                    // leaves the loop.
                    if (xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }
            }

            ok = true;
            // No call data is kept here, so listeners always get null and the method always
            // returns true.
            FireParseResult(this, new DataEventArgs<object>(null));

            return ok;
        }
    }
}
