/*
 * Reads one called-side block from an XML reader. It collects the trimmed text of the Number,
 * Comment and ClirType elements and stops at the end tag named by ParsesNode. When that end tag is
 * reached, it builds a SideCalled, raises it through FireParseResult and returns true. If the
 * stream ends first or the reader is null, it returns false and raises nothing.
 */
using System.Xml;
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    class PSideCalled : Parser
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PSideCalled(string parentNode, string parsesNode)
        {
            ParentNode = parentNode;
            ParsesNode = parsesNode;
        }

        #region Interface Parser
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool success = false;

            if (xmlReader != null)
            {
                // With whitespace nodes suppressed, the loop sees only elements, text and end
                // tags, and does not have to skip formatting between children.
                xmlReader.WhitespaceHandling = WhitespaceHandling.None;
                bool read_done = false;
                string number = null;
                string comment = null;
                string clir = null;

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
                            case "Number":
                                {
                                    // ReadString takes the element's text and leaves the reader on
                                    // its end tag. The next Read moves past that tag, so a child's
                                    // own end tag never reaches the ParsesNode check.
                                    number = xmlReader.ReadString().Trim();
                                    break;
                                }
                            case "Comment":
                                {
                                    comment = xmlReader.ReadString().Trim();
                                    break;
                                }
                            case "ClirType":
                                {
                                    clir = xmlReader.ReadString().Trim();                                    
                                    break;
                                }
                            // Any element other than the three known ones aborts the whole parse
                            // with an exception instead of being skipped.
                            default:
                                {
                                    string strSystemError = string.Format("Unknown SideInfo tag {0}", xmlReader.Name);
                                    throw new Exception(strSystemError);
                                }
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        // Only the closing tag of the parsed node ends the loop; end tags with
                        // other names are passed over.
                        if (xmlReader.Name == ParsesNode)
                        {
                            read_done = true;
                            break;
                        }
                    }
                }

                if (read_done)
                {
                    // ClirType becomes null when the tag is missing or its text is not an exact,
                    // case-sensitive EClirType name. Passing the empty string to IsDefined avoids
                    // a null argument. A digit string such as "1" also yields null, because
                    // IsDefined with a string matches names only. After IsDefined succeeds, Parse
                    // cannot fail.
                    SideCalled side = new SideCalled
                                          {
                                              Number = number, 
                                              Comment = comment,
                                              ClirType = Enum.IsDefined(typeof (EClirType), clir ?? string.Empty) ?
                                              (EClirType?)Enum.Parse(typeof (EClirType), clir) : null
                                          };
                    FireParseResult(this, new DataEventArgs<object>(side));
                    success = true;
                }
            }
            return success;
        }
        #endregion
    }
}
