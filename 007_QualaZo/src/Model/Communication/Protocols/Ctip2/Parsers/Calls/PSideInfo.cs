/*
 * Reads the children of a side-information element from an XML stream and turns them into an
 * ISideInfo object, which it hands on through FireParseResult. The constructor records the parent
 * element name and the name of the element whose end tag stops parsing. Parse walks the elements
 * in order. It stores trimmed text for known tags and treats VIP, MobilePhone and Muted as flags
 * that are true when present, while unknown tags are logged. A result is raised only once the
 * closing tag named by ParsesNode is reached, and the two enum helpers turn text into enum values,
 * logging bad input rather than throwing.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    /// <summary>
    ///    SIDE_INFO Event parser
    /// </summary>

    /// <Params>
    /// 	<SideInfo>
    /// 		<TerminalType>PRIVATE</TerminalType>
    /// 		<AreaCode>0048</AreaCode>
    /// 	</SideInfo>
    /// </Params>
    internal class PSideInfo : Parser
    {
        public PSideInfo(string parentNode, string parsesNode)
        {
            ParentNode = parentNode;
            ParsesNode = parsesNode;
        }

        /// <summary>
        /// Returns false when the reader is null or the stream ends before the end tag of
        /// ParsesNode; in both cases no event is raised.
        /// </summary>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            var result = false;
            if (xmlReader != null)
            {
                // Whitespace nodes are dropped so that only element and end-element nodes reach
                // the checks in the loop.
                xmlReader.WhitespaceHandling = WhitespaceHandling.None;

                var close = false;

                ETerminalType? terminalType = null;
                EClirType? clirType = null;
                string number = null;
                string group = null;
                string comment = null;
                string areaCode = null;
                // The three flags start false and only flip to true when their element appears;
                // their content, if any, is not read.
                var vIp = false;
                var mobilePhone = false;
                var muted = false;

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
                            case "TerminalType":
                                // The text is trimmed before conversion, so surrounding whitespace
                                // in the XML does not make the enum parse fail.
                                terminalType = GetTerminalType(xmlReader.ReadString().Trim());
                                break;
                            case "Number":
                                number = xmlReader.ReadString().Trim();
                                break;
                            case "Group":
                                group = xmlReader.ReadString().Trim();
                                break;
                            case "ClirType":
                                clirType = GetClirType(xmlReader.ReadString().Trim());
                                break;
                            case "VIP":
                                vIp = true;
                                break;
                            case "Comment":
                                comment = xmlReader.ReadString().Trim();
                                break;
                            // CmtSrc is matched so it does not reach the unknown-tag log, but its
                            // value is not stored.
                            case "CmtSrc":
                                break;
                            case "AreaCode":
                                areaCode = xmlReader.ReadString().Trim();
                                break;
                            case "MobilePhone":
                                mobilePhone = true;
                                break;
                            case "Muted":
                                muted = true;
                                break;
                            default:
                                // An unknown tag is only logged; reading goes on, so its child
                                // elements are still visited by the loop.
                                var msg2 = string.Format("Unknown SideInfo tag {0}", xmlReader.Name);
                                CLogger.WriteLog(ELogLevel.ERROR, msg2);
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        // End tags of other elements, such as the one a value element closes with,
                        // are passed over; only the end of ParsesNode stops the loop.
                        if (xmlReader.Name == ParsesNode)
                        {
                            close = true;
                            break;
                        }
                    }
                }

                // Without the closing tag, all values read so far are discarded.
                if (close)
                {
                    ISideInfo sideData = new SideInfo
                                             {
                                                 Terminal = terminalType,
                                                 Number = number,
                                                 Comment = comment,
                                                 AreaCode = areaCode,
                                                 VIP = vIp,
                                                 MobilePhone = mobilePhone,
                                                 Muted = muted,
                                                 ClirType = clirType,
                                                 Group = group
                                             };
                    // Listeners receive the ISideInfo wrapped as an object payload.
                    FireParseResult(this, new DataEventArgs<object>(sideData));
                    result = true;
                }
            }
            return result;
        }
        private ETerminalType? GetTerminalType(string p)
        {
            // Stays null for empty text or text that names no member, so an absent TerminalType
            // and a bad one look the same to callers.
            var result = new ETerminalType?();
            if (!string.IsNullOrEmpty(p))
                try
                {
                    // Enum.Parse is called without ignoring case, so the text must match a member
                    // name exactly; any failure is caught and logged.
                    result = (ETerminalType) Enum.Parse(typeof (ETerminalType), p);
                }
                catch
                {
                    var msg = string.Format("TermType enum parse error ({0})!!!", p);
                    CLogger.WriteLog(ELogLevel.ERROR, msg);
                }
            return result;
        }
        private EClirType? GetClirType(string p)
        {
            // Unlike the terminal type, an empty or unknown value falls back to Hidden rather than
            // null, so this helper never returns null.
            var result = EClirType.Hidden;
            if (!string.IsNullOrEmpty(p))
            {
                try
                {
                    result = (EClirType) Enum.Parse(typeof (EClirType), p);
                }
                catch
                {
                    CLogger.WriteLog(ELogLevel.ERROR, string.Format("ClirType {0} unknown!!!", p));
                }
            }
            else
            {
                const string msg = "ClirType is empty!!!";
                CLogger.WriteLog(ELogLevel.ERROR, msg);
            }
            return result;
        }
    }
}
