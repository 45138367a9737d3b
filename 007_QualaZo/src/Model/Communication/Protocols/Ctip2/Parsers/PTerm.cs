using System.Xml;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// This parser is used for parsing and allocation of terminal attributes in requests send 
    /// by the ctip2 server side. The system use this parser to parse "Term" ctip2 requests. 
    /// </summary>
    class PTerm : Parser
    {
        /// <summary>
        /// Default constuctor initializes "Term" as parses node.
        /// </summary>
        public PTerm()
        {
            ParsesNode = "Term";

        }

        /// <summary>
        /// This method is a implementation of virtual function that allows parse and allocate each parameters of terminial in 
        /// incoming request.
        /// </summary>
        /// <param name="xmlReader">Pointer to xml view of request</param>
        /// <returns>true- if method works propertly<br></br>
        /// false- id method do not work properly</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ok = false;

            // Whitespace nodes are skipped, so only the declaration, element and end-tag cases can
            // occur.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Each child element is passed on to listeners with "Term" as the parent, so
                    // another parser can handle it. This parser keeps none of the values.
                    FireFindOtherParserForTag(this, 
                        (new QualaZo_II.Tools.DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name)));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the closing "Term" tag ends the loop. End tags of nested children are
                    // ignored.
                    if (xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }
            }

            ok = true;
            // The result is always null. Any data comes from the parsers found for the child tags.
            FireParseResult(this, new DataEventArgs<object>(null));

            return ok;
        }
    }
}
