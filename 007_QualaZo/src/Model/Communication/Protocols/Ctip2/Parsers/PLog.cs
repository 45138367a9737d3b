using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// Container parser for the Log node. It handles no data itself and hands each nested element to
    /// another parser.
    /// </summary>
    internal class PLog : Parser
    {
        public PLog()
            : base()
        {
            ParsesNode = "Log";
        }

        ///<summary>Parses the node and asks for a suitable parser for every nested tag</summary>
        ///<param name="xmlReader">XmlTextReader object containing the document to be parsed or the next fragment to be parsed</param>
        ///<returns>true when the node has been processed</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            // The loop ends at the first closing Log tag or when the reader runs out. Both paths
            // report success.
            while (xmlReader.Read())
            {
                //if we are at the head node
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    //proccess tag
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    //try to find a suitable parser for this tag
                    FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                {
                    // Only the end tag of this node stops the loop. Nested end tags are skipped.
                    break;
                }
            }

            //everything went ok here so return true
            result = true;
            // Always fires a null result, because the child parsers carry the data.
            FireParseResult(this, new DataEventArgs<object>(null));
            return result;
        }
    }
}
