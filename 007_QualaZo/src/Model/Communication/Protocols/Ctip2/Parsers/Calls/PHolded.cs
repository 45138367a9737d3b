/*
 * Reads the CR and Id child elements of a Holded message from an XML reader. Once the closing tag
 * named by ParsesNode is reached, it raises a parse result carrying a Holded object whose CallRef
 * comes from CR. The parent and parsed node names come from the constructor, so one class can be
 * registered under different tags. Reading stops on that closing tag, leaving the reader there for
 * the caller. If the reader is null, the stream ends first, or no CR was seen, nothing is raised
 * and Parse returns false.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    internal class PHolded : Parser
    {
        public PHolded(string parentNode, string parsesNode)
            : base()
        {
            ParentNode = parentNode;
            ParsesNode = parsesNode;
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ret = false;

            if (xmlReader != null)
            {
                xmlReader.WhitespaceHandling = WhitespaceHandling.None;

                bool readingFinished = false;
                ushort? cr = null;
                ProtocolObjectId id = null;

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
                            case "CR":
                                {
                                    // ReadString returns the element text, so " 17 " trims to 17
                                    // and becomes CallRef 17. Text that is not a number from 0 to
                                    // 65535 makes Parse throw.
                                    cr = ushort.Parse(xmlReader.ReadString().Trim());
                                    break;
                                }

                            case "Id":
                                {
                                    id = new ProtocolObjectId(xmlReader.ReadString().Trim());
                                    break;
                                }

                            // Any element other than CR and Id aborts parsing with an exception,
                            // so a new child tag needs its own case here.
                            default:
                                {
                                    string s = String.Format("Unknown SideInfo tag {0}", xmlReader.Name);
                                    throw new Exception(s);
                                }
                        }
                    }

                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (xmlReader.Name == ParsesNode)
                        {
                            readingFinished = true;
                            break;
                        }
                    }
                }

                if (readingFinished)
                {
                    if (cr != null)
                    {
                        Communication.Protocols.Ctip2.Calls.Holded _holded = new Communication.Protocols.Ctip2.Calls.Holded();
                        _holded.CallRef = (uint)cr.Value;

                        IHolded phonecallHolded = _holded;
                        
                        this.FireParseResult(this, new DataEventArgs<object>(phonecallHolded));
                        ret = true;
                    }
                }
            }

            return ret;
        }
    }
}
