/*
 * Reads one Refresh_EV element from a Calls stream into a Route object and publishes it through
 * FireParseResult. Parse walks the shared XmlTextReader forward one node at a time. Presence-only
 * elements set flags on the route, and text elements go through the private mapping helpers.
 * Nested elements are handed to child parsers that read from the same reader and return their
 * result through a ParsingResult callback. Unrecognised values are reported through ErrorOccurred
 * and leave the field null, and a route is published only when the closing tag was reached and a
 * CR value was read.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    class PRefreshEvent : Parser
    {
        public PRefreshEvent()
        {
            // ParsesNode is also the end tag that stops the read loop in Parse, and it is the
            // parent name passed to the nested side parsers.
            ParentNode="Calls";
            ParsesNode="Refresh_EV";
        }

        protected override bool Parse(System.Xml.XmlTextReader xmlReader)
        {
            var result = false;
            // With whitespace handling off, the reader does not return whitespace between tags as
            // nodes, so the loop only needs to branch on elements and end elements.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            {
                // A new Route is built on every call, so any element absent from this event leaves
                // its field at the default value (false or null).
                var route = new Model.Communication.Protocols.Ctip2.Calls.Route();
                
                var finish = false;
                // The loop ends either at the Refresh_EV end tag or when the stream runs out. Only
                // the first case sets finish.
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
                            // For flag elements, the element's presence alone sets the property to
                            // true. Their content is never read.
                            case "PTY3":
                                route.Is3PTY = true;
                                break;
                            case "ExLock":
                                route.ExLock = true;
                                break;
                            case "AutoDial":
                                route.AutoDial = true;
                                break;
                            case "CallsState":
                                // ReadString returns the element's text, and it is trimmed before
                                // mapping. An unknown state leaves State null and raises
                                // ErrorOccurred.
                                route.State = GetState(xmlReader.ReadString().Trim());
                                break;
                            case "CR":
                                // CR is parsed as a ushort and then widened. For example, "70000"
                                // throws OverflowException and non-numeric text throws
                                // FormatException, and either exception leaves Parse without
                                // publishing anything.
                                route.CallRef = (uint?)ushort.Parse(xmlReader.ReadString());
                                break;
                            case "NewCR":
                                // NewCR is parsed straight as a uint, so it accepts values above
                                // 65535, which CR and PtrCR do not.
                                route.NewCallRef = uint.Parse(xmlReader.ReadString());
                                break;
                            case "PtrCR":
                                route.PtrCR = (uint?)ushort.Parse(xmlReader.ReadString());
                                break;
                            case "CTIVoIP":
                                route.CTIVoIP = true;
                                break;
                            case "MobilePhone":
                                route.MobilePhone = true;
                                break;
                            case "Src_Id":
                                route.Src_Id = xmlReader.ReadString().Trim();
                                break;
                            case "Dst_Id":
                                route.Dst_Id = xmlReader.ReadString().Trim();
                                break;
                            case "Channel":
                                route.Channel = (uint?)ushort.Parse(xmlReader.ReadString());
                                break;
                            case "RingingType":
                                route.RingType = GetRingType(xmlReader.ReadString().Trim());
                                break;
                            case "Transfered":
                                route.Transfered = true;
                                break;
                            case "Direction":
                                route.Direction = ParseDirection(xmlReader.ReadString().Trim());
                                break;
                            case "Callback":
                                route.Callback = true;
                                break;
                            case "Retalk":
                                route.Retalk = true;
                                break;
                            case "DPR":
                                route.DynamicRouting = GetRouting(xmlReader.ReadString().Trim());
                                break;
                            case "Queue":
                                route.Queued = true;
                                break;
                            case "Persist":
                                // Persist is read by a PTime child parser on the same reader
                                // rather than with ReadString.
                                route.Persist = ParseTime(xmlReader);
                                break;
                            case "CallType":
                                route.Type = GetCallType(xmlReader.ReadString().Trim());
                                break;
                            case "RelCause":
                                route.ReleaseCause = this.ParseRelCause(xmlReader.ReadString().Trim());
                                break;
                            case "Calling":
                                
                                // The child parser reads from the same reader, so the outer loop
                                // continues from wherever that parser leaves the stream.
                                route.Initiator = ParseSideInfo(xmlReader,ParsesNode, "Calling");
                                break;
                            case "Called":
                                route.Destination = ParseSideCalled(xmlReader, ParsesNode, "Called");
                                break;
                            case "Colp":
                                route.Sink = ParseSideInfo(xmlReader, ParsesNode, "Colp");
                                break;
                            case "Suspended":
                                route.Suspended = ParseSideInfo(xmlReader, ParsesNode, "Suspended");
                                break;
                            case "Holded":
                                route.Holded = ParseHolded(xmlReader, ParsesNode, "Holded");
                                break;
                            case "IsMCID":
                                route.IsMCID = true;
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
 
                        // End tags of inner elements are skipped. Only the Refresh_EV end tag
                        // marks the event as complete.
                        if (xmlReader.Name == ParsesNode)
                        {
                            finish = true;
                            break;
                        }
                    }
                }

                // The event is published only if the route was closed properly and carries a
                // CallRef. A truncated stream or a missing CR both make Parse return false without
                // firing anything.
                if (finish)
                {
                    if (route.CallRef.HasValue)
                    {
                        FireParseResult(this, new DataEventArgs<Object>(route));
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// errorOccurred stays null until the first subscriber is added, so the null check prevents
        /// an invocation with no handlers.
        /// </summary>
        private void RaiseErrorOccurred( string msg)
        {
            if (this.errorOccurred != null)
            {
                this.errorOccurred(this, new DataEventArgs<string>(msg));
            }
        }

        /// <summary>
        /// Turns RelCause text into an ERelCause by name. Empty text gives null, and a failed
        /// Enum.Parse is swallowed, so an unknown name also gives null without raising
        /// ErrorOccurred. Enum.Parse also accepts numeric text, so "3" becomes (ERelCause)3.
        /// </summary>
        private ERelCause? ParseRelCause(string p)
        {
            ERelCause? result = null;
            if (!String.IsNullOrEmpty(p))
            {
                if (!Enum.IsDefined(typeof(ERelCause), p))
                {
                }

                try
                {
                    result = (ERelCause)Enum.Parse(typeof(ERelCause), p);
                }
                catch
                {
                }
            }
            else
            {
            }

            return result;
        }

        /// <summary>
        /// Runs a PTime parser on the shared reader and captures its result through a closure. The
        /// return value stays null unless ParsingResult fires with a TimeSpan before Read returns.
        /// </summary>
        private TimeSpan? ParseTime(XmlTextReader xmlReader)
        {
            var pTime = new PTime();
            TimeSpan? ts = null;
            // The handler ignores null arguments and any data that is not a TimeSpan, so neither
            // of those can overwrite ts.
            pTime.ParsingResult+= ((s, param) =>
            {
                if (param != null)
                {
                    if (param.Data is TimeSpan)
                    {
                        ts = (TimeSpan)param.Data;
                    }
                }}
            );
            pTime.Read(xmlReader);
            return ts;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "incoming" is reported as unknown. Empty text
        /// returns null without raising an error.
        /// </summary>
        private ECallDirection? ParseDirection(string p)
        {
            ECallDirection? result = null;
            if (!String.IsNullOrEmpty(p))
            {
                switch (p)
                {
                    case "Incoming":
                        result= ECallDirection.INCOMING;
                        break;
                    case "Outgoing" :
                        result = ECallDirection.OUTGOING;
                        break;
                    default :
                        RaiseErrorOccurred(String.Format("Unknown direction value {0}",p));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Used for Calling, Colp and Suspended. The node name tells PSideInfo which element it is
        /// reading, and the result is null unless the child parser reports an ISideInfo.
        /// </summary>
        private ISideInfo ParseSideInfo(XmlTextReader xmlReader, string parent, string node)
        {
            ISideInfo result=null;
            var pSideInfo = new PSideInfo(parent,node);
            pSideInfo.ParsingResult+= ((s, param) =>
            {
                if (param != null)
                {
                    if (param.Data is ISideInfo)
                    {
                        result = (ISideInfo)param.Data;
                    }
                }
            }
            );
            pSideInfo.Read(xmlReader);
            return result;
        }

        /// <summary>
        /// Same callback pattern as ParseSideInfo, but for the Called element, which produces an
        /// ISideCalled.
        /// </summary>
        private ISideCalled ParseSideCalled(XmlTextReader xmlReader, string parent, string node)
        {
            ISideCalled result = null;
            var pSideCalled = new PSideCalled(parent, node);
            pSideCalled.ParsingResult+= ((s, param) =>
            {
                if (param != null)
                {
                    if (param.Data is ISideCalled)
                    {
                        result = (ISideCalled)param.Data;
                    }
                }
            }
            );
            pSideCalled.Read(xmlReader);
            return result;
        }

        /// <summary>
        /// Same callback pattern again for the Holded element, which produces an IHolded through
        /// PHolded.
        /// </summary>
        private IHolded ParseHolded(XmlTextReader xmlReader, string parent, string node)
        {
            IHolded result = null;
            var pHolded = new PHolded(parent, node);
            pHolded.ParsingResult+= ((s, param) =>
            {
                if (param != null)
                {
                    if (param.Data is IHolded)
                    {
                        result = (IHolded)param.Data;
                    }
                }
            }
            );
            pHolded.Read(xmlReader);
            return result;
        }
        #region events

        /// <summary>
        /// The custom accessors add and remove handlers on the private delegate field.
        /// Delegate.Combine with a null field simply returns the new handler, so the first
        /// subscription needs no special case.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> ErrorOccurred
        {
            add
            {
                this.errorOccurred =(EventHandler<DataEventArgs<string>>) Delegate.Combine(this.errorOccurred, value);
            }
            remove
            {
                this.errorOccurred = (EventHandler<DataEventArgs<string>>)Delegate.Remove(this.errorOccurred, value);
            }
        }


        #endregion

        #region private
        /// <summary>
        /// Maps CallType text to ECallType. There is no empty-string check here, so empty text is
        /// reported through ErrorOccurred, and its message uses the same text as GetRouting.
        /// </summary>
        private ECallType? GetCallType(string p)
        {
            
            ECallType? result=null;
            switch(p)
            {
                case "Transit":
                    result = ECallType.TRANSIT;
                    break;
                case "Link":
                    result = ECallType.LINK;
                    break;
                case "Group":
                    result=ECallType.GROUP;
                    break;
                default:
                    RaiseErrorOccurred("Unknown routing type");
                    break;
            }


            return result;
        }

        /// <summary>
        /// Maps DPR text to EPathRouting using the same literal strings as ParseDirection. Anything
        /// else, including empty text, raises ErrorOccurred and returns null.
        /// </summary>
        private EPathRouting? GetRouting(string p)
        {
            
            EPathRouting? result = null;
            switch (p)
            {
                case "Incoming":
                    result= EPathRouting.INCOMING;
                    break;
                case "Outgoing":
                    result=EPathRouting.OUTGOING;
                    break;
                default:
                    RaiseErrorOccurred("Unknown routing type");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Resolves RingingType by enum name and reports three separate conditions: empty text, a
        /// name not defined in ERingingType, and a parse failure. Numeric text such as "2" raises
        /// the not-defined error, yet Enum.Parse still returns (ERingingType)2.
        /// </summary>
        private ERingingType? GetRingType(string p)
        {

            ERingingType? result = null;
            if (!String.IsNullOrEmpty(p))
            {
                if (!Enum.IsDefined(typeof(ERingingType), p))
                {
                    RaiseErrorOccurred("RingType unknown!!!");
                }

                try
                {
                    result = (ERingingType)Enum.Parse(typeof(ERingingType), p);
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

            return result;
        }

        /// <summary>
        /// Maps protocol state strings to ECallState. Both "3PTY" and "3PTY_ST" are accepted but
        /// map to different members (THREE_PTY and _3PTY), and "NewCW_ST" maps to NEW_OC. Any other
        /// text, including empty, raises ErrorOccurred with the value and returns null.
        /// </summary>
        private ECallState? GetState(string p)
        {
            ECallState? result = null;
            switch (p)
            {
                case "MakeCall_ST":
                    result = ECallState.MAKE_CALL;
                        
                    break;
                case "Echo_ST" :
                    result= ECallState.ECHO;
                    break;
                case "NewCall_ST":
                    result= ECallState.NEW_CALL;
                    break;
                case "NewCW_ST":
                    result= ECallState.NEW_OC;
                    break;
                case "HoldOn_ST" :
                    result= ECallState.HOLD_ON;
                    break;
                case "HoldReject_ST":
                    result= ECallState.HOLD_REJECT;
                    break;
                case "Proceeding_ST" :
                    result= ECallState.PROCEEDING;
                    break;
                case "Alerting_ST" :
                    result = ECallState.ALERTING;
                    break;
                case "Connect_ST" :
                    result= ECallState.CONNECT;
                    break;
                case "Disconnect_ST" :
                    result = ECallState.DISCONNECT;
                    break;
                case "Release_ST" :
                    result = ECallState.RELEASE;
                    break;
                case "3PTY" :
                    result = ECallState.THREE_PTY;
                    break;
                case "EndCall_ST" :
                    result = ECallState.END_CALL;
                    break;
                case "Transfered_ST" :
                    result = ECallState.TRANSFERED;
                    break;
                case "ParkOn_ST" :
                    result = ECallState.PARKON;
                    break;
                case "EV_HoldRes_ST" :
                    result = ECallState.EV_HOLD_RES;
                    break;
                case "3PTY_ST" :
                    result = ECallState._3PTY;
                    break;
                case "Park_ST" :
                    result = ECallState.PARK_ST;
                    break;
                case "Reserve_ST" :
                    result = ECallState.RESERVE_ST;
                    break;
                case "UnReserve_ST" :
                    result = ECallState.UNRESERVE_ST;
                    break;
                default:
                    RaiseErrorOccurred(String.Format("Unknown state value {0}",p));
                    break;
            }
            return result;
        }



        
        #endregion
        /// <summary>
        /// Backing delegate for ErrorOccurred, changed only through the event accessors and invoked
        /// by RaiseErrorOccurred.
        /// </summary>
        private EventHandler<DataEventArgs<string>> errorOccurred;
    }
}
