/*
 * Turns a Change_EV element into a Route object and publishes it through FireParseResult. Parse
 * walks the reader element by element. Flag elements only set a boolean, and text elements are
 * read and mapped by small lookup helpers. Nested elements (Calling, Called, Colp, Suspended,
 * Holded, Persist) go to sub-parsers that read from the same reader and hand back their result
 * through a ParsingResult callback captured into a local. The route is published only once the
 * closing Change_EV tag is reached. Unknown or empty text values raise ErrorOccurred and leave the
 * matching field null instead of stopping the parse.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.Generic;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    class PChangeEvent : Parser
    {
        #region con/des
        public PChangeEvent()
        {
            // ParsesNode is also the name that the end-tag check in Parse compares against to
            // decide the element is complete.
            ParentNode = "Calls";
            ParsesNode = "Change_EV";
        }
        #endregion

        #region parse
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool resp = false;
            // With whitespace handling off, Read never returns whitespace nodes between elements;
            // the setting stays on the shared reader after Parse returns.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            // A fresh Route is filled on each call, so any element that does not appear leaves its
            // field at the Route default.
            Route route = new Route();
            bool end = false;

            // Only Element and EndElement nodes are acted on; text, comments and other node kinds
            // read by the loop are skipped.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Element names not listed below are ignored, but the loop still steps through
                    // their content node by node.
                    switch (xmlReader.Name)
                    {
                        case "PTY3":
                            {
                                // Flag elements such as this one mean true by their presence
                                // alone; any text inside them is not read.
                                route.Is3PTY = true;
                                break;
                            }
                        case "ExLock":
                            {
                                route.ExLock = true;
                                break;
                            }
                        case "AutoDial":
                            {
                                route.AutoDial = true;
                                break;
                            }
                        case "CallsState":
                            {
                                // ReadString consumes the element's text and leaves the reader at
                                // its end tag, which the next Read moves past.
                                route.State = GetState(xmlReader.ReadString().Trim());
                                break;
                            }
                        case "CR":
                            {
                                // The value is not trimmed, but Convert.ToUInt32 tolerates
                                // surrounding whitespace. Non-numeric text throws FormatException,
                                // and a value such as 4294967296 or a negative number throws
                                // OverflowException, which leaves Parse uncaught.
                                route.CallRef = Convert.ToUInt32(xmlReader.ReadString());
                                break;
                            }
                        case "NewCR":
                            {
                                route.NewCallRef = Convert.ToUInt32(xmlReader.ReadString());
                                break;
                            }
                        case "Src_Id":
                            {
                                route.Src_Id = xmlReader.ReadString().Trim();
                                break;
                            }
                        case "CTIVoIP":
                            {
                                route.CTIVoIP = true;
                                break;
                            }
                        case "MobilePhone":
                            {
                                route.MobilePhone = true;
                                break;
                            }
                        case "Dst_Id":
                            {
                                route.Dst_Id = xmlReader.ReadString().Trim();
                                break;
                            }
                        case "Channel":
                            {
                                route.Channel = Convert.ToUInt32(xmlReader.ReadString());
                                break;
                            }
                        case "PtrCR":
                            {
                                route.PtrCR = Convert.ToUInt32(xmlReader.ReadString());
                                break;
                            }
                        case "RingingType":
                            {
                                route.RingType = GetRingType(xmlReader.ReadString().Trim());
                                break;
                            }
                        case "Transfered":
                            {
                                route.Transfered = true;
                                break;
                            }
                        case "Direction":
                            {
                                route.Direction = ParseDirection(xmlReader.ReadString().Trim());
                                break;
                            }
                        case "Callback":
                            {
                                route.Callback = true;
                                break;
                            }
                        case "Retalk":
                            {
                                route.Retalk = true;
                                break;
                            }
                        case "DPR":
                            {
                                route.DynamicRouting = GetRouting(xmlReader.ReadString().Trim());
                                break;
                            }
                        case "Queue":
                            {
                                route.Queued = true;
                                break;
                            }
                        case "Persist":
                            {
                                // The PTime sub-parser reads the Persist content from the same
                                // reader, so the outer loop resumes wherever PTime stopped.
                                route.Persist = ParseTime(xmlReader);
                                break;
                            }
                        case "CallType":
                            {
                                route.Type = GetCallType(xmlReader.ReadString().Trim());
                                break;
                            }
                        case "RelCause":
                            {
                                route.ReleaseCause = ParseRelCause(xmlReader.ReadString().Trim());
                                break;
                            }
                        case "Calling":
                            {
                                // Calling, Colp and Suspended share the ISideInfo sub-parser and
                                // differ only in the node name passed; Change_EV is passed as
                                // their parent.
                                route.Initiator = ParseSideInfo(xmlReader, "Change_EV", "Calling");
                                break;
                            }
                        case "Called":
                            {
                                // Called uses its own sub-parser, PSideCalled, and produces an
                                // ISideCalled rather than an ISideInfo.
                                route.Destination = ParseSideCalled(xmlReader, "Change_EV", "Called");
                                break;
                            }
                        case "Colp":
                            {
                                route.Sink = ParseSideInfo(xmlReader, "Change_EV", "Colp");
                                break;
                            }
                        case "Suspended":
                            {
                                route.Suspended = ParseSideInfo(xmlReader, "Change_EV", "Suspended");
                                break;
                            }
                        case "Holded":
                            {
                                route.Holded = ParseHolded(xmlReader, "Change_EV", "Holded");
                                break;
                            }
                        case "IsMCID":
                            {
                                route.IsMCID = true;
                                break;
                            }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // End tags of any other element are ignored; only the closing Change_EV tag
                    // ends the loop.
                    if (xmlReader.Name == ParsesNode)
                    {
                        end = true;
                        break;
                    }
                }
            }
            // If the reader runs out before the closing tag, the partly filled route is discarded
            // and Parse returns false.
            if (end)
            {
                // The route is published boxed as an object payload; subscribers must cast it
                // back.
                FireParseResult(this, new DataEventArgs<object>(route));
                resp = true;
            }

            return resp;
        }

        /// <summary>
        /// Raised by the value helpers for unknown or empty values; the parse carries on after each
        /// report.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> ErrorOccurred;

        private void RaiseErrorOccurred(string msg)
        {
            if (ErrorOccurred != null)
            {
                ErrorOccurred(this, new DataEventArgs<string>(msg));
            }
        }

        /// <summary>
        /// Returns null and reports an error for an empty value. A value that is not a defined name
        /// is reported, but Enum.Parse is still tried. For example, "5" fails IsDefined, which
        /// checks names, yet parses to (ERelCause)5, so an error is raised and that value is
        /// returned. A lowercase name fails both checks and raises two errors, then returns null.
        /// </summary>
        private ERelCause? ParseRelCause(string p)
        {
            ERelCause? tmp = null;

            if (!string.IsNullOrEmpty(p))
            {
                if (!Enum.IsDefined(typeof(ERelCause), p))
                {
                    RaiseErrorOccurred(string.Format("RelCause unknown {0}!!!", p.ToString()));
                }
                try
                {
                    tmp = (ERelCause)Enum.Parse(typeof(ERelCause), p);
                }
                catch
                {
                    RaiseErrorOccurred("RelCause enum parse error!!!");
                }
            }
            else
            {
                RaiseErrorOccurred("RelCause is empty!!!");
            }

            return tmp;
        }
        /// <summary>
        /// The callback writes into the captured local; whatever it has set by the time Read
        /// returns is the result, and null if it never fired with a TimeSpan.
        /// </summary>
        private TimeSpan? ParseTime(XmlTextReader xmlReader)
        {
            TimeSpan? ts = null;

            PTime pTime = new PTime();
            pTime.ParsingResult += (sender, param) =>
            {
                if (param != null)
                {
                    if (param.Data is TimeSpan)
                    {
                        ts = (TimeSpan)param.Data;
                    }
                }
            };
            pTime.Read(xmlReader);

            return ts;
        }
        /// <summary>
        /// Unlike RelCause and RingType, an empty value returns null without raising any error.
        /// Matching is exact and case-sensitive, so "incoming" is reported as unknown.
        /// </summary>
        private ECallDirection? ParseDirection(string p)
        {
            ECallDirection? ecd = null;
            if (!string.IsNullOrEmpty(p))
            {
                switch (p)
                {
                    case "Incoming":
                        {
                            ecd = ECallDirection.INCOMING;
                            break;
                        }
                    case "Outgoing":
                        {
                            ecd = ECallDirection.OUTGOING;
                            break;
                        }
                    default:
                        {
                            RaiseErrorOccurred(string.Format("Unknown direction value {0}", p));
                            break;
                        }
                }
            }
            return ecd;
        }
        /// <summary>
        /// Same callback-capture pattern as ParseTime. The last ISideInfo reported during Read
        /// wins, and null is returned if none is reported.
        /// </summary>
        private ISideInfo ParseSideInfo(XmlTextReader xmlReader, string parent, string node)
        {
            ISideInfo sideInfo = null;

            PSideInfo pSideInfo = new PSideInfo(parent, node);
            pSideInfo.ParsingResult += (sender, param) =>
            {
                if (param != null)
                {
                    if (param.Data is ISideInfo)
                    {
                        sideInfo = (ISideInfo)param.Data;
                    }
                }
            };
            pSideInfo.Read(xmlReader);

            return sideInfo;
        }
        /// <summary>
        /// Same pattern as ParseSideInfo, but it keeps only an ISideCalled payload.
        /// </summary>
        private ISideCalled ParseSideCalled(XmlTextReader xmlReader, string parent, string node)
        {
            ISideCalled sideCalled = null;

            PSideCalled pSideCalled = new PSideCalled(parent, node);
            pSideCalled.ParsingResult += (sender, param) =>
            {
                if (param != null)
                {
                    if (param.Data is ISideCalled)
                    {
                        sideCalled = (ISideCalled)param.Data;
                    }
                }
            };
            pSideCalled.Read(xmlReader);

            return sideCalled;
        }
        /// <summary>
        /// Same pattern again, keeping only an IHolded payload from PHolded.
        /// </summary>
        private IHolded ParseHolded(XmlTextReader xmlReader, string parent, string node)
        {
            IHolded hoded = null;

            PHolded pHolded = new PHolded(parent, node);
            pHolded.ParsingResult += (sender, param) =>
            {
                if (param != null)
                {
                    if (param.Data is IHolded)
                    {
                        hoded = (IHolded)param.Data;
                    }
                }
            };
            pHolded.Read(xmlReader);

            return hoded;
        }
        #endregion


        /// <summary>
        /// There is no empty check here, so an empty CallType text reaches the default branch and
        /// is reported as unknown. The result is null in that case.
        /// </summary>
        private ECallType? GetCallType(string p)
        {
            ECallType? tmp2 = null;
            switch (p)
            {
                case "Transit":
                    {
                        tmp2 = ECallType.TRANSIT;
                        break;
                    }
                case "Link":
                    {
                        tmp2 = ECallType.LINK;
                        break;
                    }
                case "Group":
                    {
                        tmp2 = ECallType.GROUP;
                        break;
                    }
                default:
                    {
                        RaiseErrorOccurred("Unknown routing type");
                        break;
                    }
            }
            return tmp2;
        }
        /// <summary>
        /// Maps the DPR text to a routing direction. Only the exact strings Incoming and Outgoing
        /// are accepted; anything else, including an empty value, yields null plus an error.
        /// </summary>
        private EPathRouting? GetRouting(string p)
        {
            EPathRouting? tmp2 = null;
            switch (p)
            {
                case "Incoming":
                    {
                        tmp2 = EPathRouting.INCOMING;
                        break;
                    }
                case "Outgoing":
                    {
                        tmp2 = EPathRouting.OUTGOING;
                        break;
                    }
                default:
                    {
                        RaiseErrorOccurred("Unknown routing type");
                        break;
                    }
            }
            return tmp2;
        }
        /// <summary>
        /// Same validation as ParseRelCause: empty text is reported and yields null. An undefined
        /// name is reported before Enum.Parse is tried, and a numeric string can still produce a
        /// value after the error.
        /// </summary>
        private ERingingType? GetRingType(string p)
        {
            ERingingType? rt = null;

            if (!string.IsNullOrEmpty(p))
            {
                if (!Enum.IsDefined(typeof(ERingingType), p))
                {
                    RaiseErrorOccurred("RingType unknown!!!");
                }
                try
                {
                    rt = (ERingingType)Enum.Parse(typeof(ERingingType), p);
                }
                catch
                {
                    RaiseErrorOccurred("RingType enum parse error!!!");
                }
            }
            else
            {
                RaiseErrorOccurred("RingType is empty!!!");
            }
            return rt;
        }
        /// <summary>
        /// Maps the CallsState text to ECallState by exact match. "3PTY" and "3PTY_ST" map to two
        /// different members, THREE_PTY and _3PTY, and "NewCW_ST" maps to NEW_OC. Any unmatched
        /// text, empty included, is reported with the value and yields null.
        /// </summary>
        private ECallState? GetState(string p)
        {
            ECallState? tmp2 = null;
            switch (p)
            {
                case "MakeCall_ST":
                    {
                        tmp2 = ECallState.MAKE_CALL;
                        break;
                    }
                case "Echo_ST":
                    {
                        tmp2 = ECallState.ECHO;
                        break;
                    }
                case "NewCall_ST":
                    {
                        tmp2 = ECallState.NEW_CALL;
                        break;
                    }
                case "NewCW_ST":
                    {
                        tmp2 = ECallState.NEW_OC;
                        break;
                    }
                case "HoldOn_ST":
                    {
                        tmp2 = ECallState.HOLD_ON;
                        break;
                    }
                case "HoldReject_ST":
                    {
                        tmp2 = ECallState.HOLD_REJECT;
                        break;
                    }
                case "Proceeding_ST":
                    {
                        tmp2 = ECallState.PROCEEDING;
                        break;
                    }
                case "Alerting_ST":
                    {
                        tmp2 = ECallState.ALERTING;
                        break;
                    }
                case "Connect_ST":
                    {
                        tmp2 = ECallState.CONNECT;
                        break;
                    }
                case "Disconnect_ST":
                    {
                        tmp2 = ECallState.DISCONNECT;
                        break;
                    }
                case "Release_ST":
                    {
                        tmp2 = ECallState.RELEASE;
                        break;
                    }
                case "3PTY":
                    {
                        tmp2 = ECallState.THREE_PTY;
                        break;
                    }
                case "EndCall_ST":
                    {
                        tmp2 = ECallState.END_CALL;
                        break;
                    }
                case "Transfered_ST":
                    {
                        tmp2 = ECallState.TRANSFERED;
                        break;
                    }
                case "ParkOn_ST":
                    {
                        tmp2 = ECallState.PARKON;
                        break;
                    }
                case "EV_HoldRes_ST":
                    {
                        tmp2 = ECallState.EV_HOLD_RES;
                        break;
                    }
                case "3PTY_ST":
                    {
                        tmp2 = ECallState._3PTY;
                        break;
                    }
                case "Park_ST":
                    {
                        tmp2 = ECallState.PARK_ST;
                        break;
                    }
                case "Reserve_ST":
                    {
                        tmp2 = ECallState.RESERVE_ST;
                        break;
                    }
                case "UnReserve_ST":
                    {
                        tmp2 = ECallState.UNRESERVE_ST;
                        break;
                    }
                default:
                    {
                        RaiseErrorOccurred(string.Format("Unknown state value {0}", p));
                        break;
                    }
            }
            return tmp2;
        }
        
    }
}
