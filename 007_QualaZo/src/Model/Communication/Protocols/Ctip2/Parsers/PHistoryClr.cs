/*
 * A parser for the Calls element that reads no data of its own. It walks the reader forward and
 * hands an XML declaration to ProcessXMLTag. For each start tag it meets, it raises a request for
 * another parser. It stops at the closing Calls tag and then reports success with a null result.
 */
using System.Xml;
using System.Windows;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    internal class PHistoryClr : Parser
    {
        #region Constructors & Destructors
        /// <summary>
        /// W konstruktorze ustawiane są tagi potomne instancji klasy.
        /// </summary>
        public PHistoryClr()
        {
            ParsesNode = "Calls";
        }
        #endregion

        #region Methods
        #region  Algorithm
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    //tylko tag XML
                    ProcessXMLTag(xmlReader);
                }
                else
                {
                    //wszystkie inne 
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // Child elements are not read here. The event carries the parent name
                        // Calls and the child tag name, so its handler can choose the parser for
                        // that child.
                        FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                    }
                    else
                        if (xmlReader.NodeType == XmlNodeType.EndElement)
                        {
                            if (xmlReader.Name == ParsesNode)
                            {
                                // Breaking on the closing Calls tag stops reading at the end of
                                // this element. If that tag never comes, the loop runs until Read
                                // returns false at the end of input, and success is still
                                // reported.
                                break;
                            }
                        }

                }
            }

            result = true;

            // The null payload tells listeners that the element was handled, but it carries no
            // object.
            FireParseResult(this, new DataEventArgs<object>(null));

            return result;
        }
        #endregion
        #endregion
    }
}
