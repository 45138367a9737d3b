using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// Container parser for the Conf node. It hands each nested element to another parser and
    /// carries no data itself.
    /// </summary>
    internal class PConf : Parser
    {
        public PConf()
            : base()
        {
            ParsesNode = "Conf";
        }

        ///<summary>Parses the node and asks for a suitable parser for every nested tag</summary>
        ///<param name="xmlReader">XmlTextReader object containing the document to be parsed or the next fragment to be parsed</param>
        ///<returns>true when the node has been processed</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            // Reading stops at the closing Conf tag or at the end of input. Either way the method
            // returns true.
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
                    break;
                }
            }

            //everything went ok here so return true
            result = true;
            // The result is always null. The data comes from the parsers found for the nested
            // tags.
            FireParseResult(this, new DataEventArgs<object>(null));
            return result;
        }
    }
}
