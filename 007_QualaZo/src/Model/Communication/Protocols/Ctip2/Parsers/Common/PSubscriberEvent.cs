/*
 * Turns one subscriber change event from an XML reader into a Subscriber object and passes it on
 * through FireParseResult. Parse walks forward from the reader's current node and copies simple
 * text elements onto the subscriber. It hands each facility block (Dnd, Lock, Acc and the
 * forwarding kinds) to a Read helper, which consumes the block up to its own closing tag. The walk
 * stops at the closing tag named by ParsesNode, which leaves the reader just past this event. A
 * result is raised only when the subscriber ends up with an Id.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common
{
    internal class PSubscriberEvent : Parser
    {
        // constructor
        public PSubscriberEvent(string sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "Change_EV";
        }

        // private methods
        private bool _Parse(XmlTextReader xmlReader)
        {
            var retValue = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            var nextSubscriber = new Subscriber();

            while(xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Id")
                    {
                        var sId = xmlReader.ReadString().Trim();
                        nextSubscriber.SetId(new ProtocolObjectId(sId));
                        retValue = true;
                    }
                    else if (xmlReader.Name == "ExtNo")
                    {
                        nextSubscriber.SetPhoneNumber(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "Number")
                    {
                        nextSubscriber.SetPhoneNumber(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "Comment")
                    {
                        nextSubscriber.SetComment(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "State")
                    {
                        nextSubscriber.SetState(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == "Dnd")
                    {
                        nextSubscriber.SetDnd(new Dnd(xmlReader.ReadString().Trim()=="ON" ? true : false));
                    }

                    else if (xmlReader.Name == "Lock")
                    {
                        nextSubscriber.SetLock(new Lock(xmlReader.ReadString().Trim() == "ON" ? true : false));
                    }
                    else if (xmlReader.Name == "Acc")
                    {
                        nextSubscriber.SetAcc(new Acc(xmlReader.ReadString().Trim() == "ON" ? true : false));
                    }
                    else if (xmlReader.Name == "Fwd")
                    {
                        nextSubscriber.SetFwd(new Fwd(xmlReader.ReadString().Trim() == "ON" ? true : false));
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }
            }

            if (nextSubscriber.Id != null)
            {
                retValue = true;
                this.FireParseResult(this, new DataEventArgs<object>(nextSubscriber));
            }

            return retValue;
        }

        /// <summary>
        /// bRet becomes true as soon as an Id element is read, and is set again just before the
        /// result is fired, so a true return means an Id was seen.
        /// </summary>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            var bRet = false;

            // With whitespace nodes dropped, Read stops only on the elements, text and end tags
            // that the branches below test for.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            var newSubscriber = new Subscriber();
            // Element names are compared exactly and case-sensitively against xmlReader.Name,
            // which includes any namespace prefix.
            const String cId = "Id";
            const String cNumber = "Number";
            const String cComment = "Comment";
            const String cState = "State";
            const String cDndStat = "DndStat";
            const String cAppState = "AppState";
            const String cAppInfo = "AppInfo";
            const String cAppInfoTime = "AppInfoTime";
            const String cCustomState = "CustomState";
            const String cDnd = "Dnd";
            const String cLock = "Lock";
            const String cAcc = "Acc";
            const String cFwd = "Fwd";
            const String cFwdAll = "FwdAll";
            const String cFwdOnBusy = "FwdOnBusy";
            // The value is FwdNoAnswer, and ReadFwdNoAnswer stops on that same literal end tag, so
            // the two must change together.
            const String cFwdOnNoAnswer = "FwdNoAnswer";

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == cId)
                    {
                        // The Id text is trimmed before it is wrapped, so line breaks or spaces
                        // around it do not become part of the identifier.
                        var sId = xmlReader.ReadString().Trim();
                        newSubscriber.SetId(new ProtocolObjectId(sId));
                        bRet = true;
                    }
                    else if (xmlReader.Name == cNumber)
                    {
                        // A Number nested inside a facility block never reaches this branch,
                        // because the facility helper has already consumed it; only a top-level
                        // Number sets the phone number.
                        newSubscriber.SetPhoneNumber(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == cComment)
                    {
                        newSubscriber.SetComment(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == cState)
                    {
                        newSubscriber.SetState(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == cDndStat)
                    {
                        // DndStat and Dnd both write the subscriber's Dnd, so when an event
                        // carries both, whichever appears later in the XML wins.
                        ReadDndStat(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cAppState)
                    {
                        newSubscriber.SetAppState(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == cAppInfo)
                    {
                        // AppInfo text is stored as the subscriber's description, while
                        // AppInfoTime below is kept as the raw trimmed string without any parsing.
                        newSubscriber.SetDescription(xmlReader.ReadString().Trim());
                    }
                    else if (xmlReader.Name == cAppInfoTime)
                    {
                        newSubscriber.AppInfoTime = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == cCustomState)
                    {
                        // A bad value leaves CustomState null instead of aborting the whole event.
                        // For example, "42" gives 42, while "abc", "" or a number beyond Int32
                        // range throws inside the try and is caught.
                        try
                        {
                            newSubscriber.CustomState = Int32.Parse(xmlReader.ReadString().Trim());
                        }
                        catch
                        {
                            newSubscriber.CustomState = null;
                        }
                    }

                    // --------------   FACILITIES  ------- START
                    else if (xmlReader.IsEmptyElement)
                    {
                        // An empty facility element has no end tag for its helper to stop at.
                        continue;
                    }
                    else if (xmlReader.Name == cDnd)
                    {
                        // Each facility helper starts on the opening tag and reads until that
                        // facility's closing tag, so the main loop resumes after the whole block.
                        ReadDnd(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cLock)
                    {
                        ReadLock(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cAcc)
                    {
                        ReadAcc(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cFwd)
                    {
                        // Fwd, FwdAll, FwdOnBusy and FwdNoAnswer are separate elements with
                        // separate setters on the subscriber, so one event can carry several kinds
                        // of forwarding at once.
                        ReadFwd(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cFwdAll)
                    {
                        ReadFwdAll(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cFwdOnBusy)
                    {
                        ReadFwdOnBusy(xmlReader, newSubscriber);
                    }
                    else if (xmlReader.Name == cFwdOnNoAnswer)
                    {
                        ReadFwdNoAnswer(xmlReader, newSubscriber);
                    }// --------------   FACILITIES  ------- END
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the event's own closing tag ends the walk. If it never arrives, Read
                    // runs to the end of the input and a result is still fired when an Id was
                    // seen.
                    if (xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }
            }

            // A subscriber whose Id is still null here is not passed to listeners.
            if (newSubscriber.Id != null)
            {
                bRet = true;
                this.FireParseResult(this, new DataEventArgs<object>(newSubscriber));
            }

            return bRet;
        }

        /// <summary>
        /// RingTime goes through Convert.ToUInt32, so "20" gives 20. A non-numeric or empty value
        /// throws FormatException, and a negative or too large one throws OverflowException;
        /// neither is caught here or in Parse.
        /// </summary>
        private void ReadFwdNoAnswer(XmlTextReader xmlReader, Subscriber subS)
        {
            var fwd = new FwdNoAnswer();
            const String cOnOff = "OnOff";
            const String cNumber = "Number";
            const String cRingTime = "RingTime";

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    // Only the exact text "On" switches the facility on; "ON", "on" or any other
                    // value yields false.
                    fwd.IsOn = sOnOff == "On" ? true : false;
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cRingTime)
                {
                    String sRingTime = xmlReader.ReadString().Trim();
                    fwd.RingTime = Convert.ToUInt32(sRingTime);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cNumber)
                {
                    fwd.Number = xmlReader.ReadString().Trim();
                }

                // The end check is a separate if, tested after ReadString has moved the reader. At
                // that point the reader sits on the child's own end tag, whose different name does
                // not stop the loop.
                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "FwdNoAnswer")
                {
                    break;
                }
            }

            // The facility is attached only when IsOn is non-null, which the OnOff child sets. A
            // block without OnOff is read through and discarded, Number included.
            if (fwd.IsOn != null)
            {
                subS.SetFwdNoAnswer(fwd);
            }
        }

        /// <summary>
        /// Busy forwarding carries OnOff and Number only; the block is read until its FwdOnBusy end
        /// tag.
        /// </summary>
        private void ReadFwdOnBusy(XmlTextReader xmlReader, Subscriber subS)
        {
            var fwd = new FwdOnBusy();
            const String cOnOff = "OnOff";
            const String cNumber = "Number";

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    fwd.IsOn = sOnOff == "On" ? true : false;
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cNumber)
                {
                    fwd.Number = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "FwdOnBusy")
                {
                    break;
                }
            }

            if (fwd.IsOn != null)
            {
                subS.SetFwdOnBusy(fwd);
            }
        }

        /// <summary>
        /// Unconditional forwarding likewise reads only OnOff and Number, and it is stored only
        /// when OnOff was present.
        /// </summary>
        private void ReadFwdAll(XmlTextReader xmlReader, Subscriber subS)
        {
            var fwd = new FwdAll();
            const String cOnOff = "OnOff";
            const String cNumber = "Number";
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    fwd.IsOn = sOnOff == "On" ? true : false;
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cNumber)
                {
                    fwd.Number = xmlReader.ReadString().Trim();
                }
              
                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "FwdAll")
                {
                    break;
                }
            }

            if (fwd.IsOn != null)
            {
                subS.SetFwdAll(fwd);
            }
        }

        /// <summary>
        /// Enum.Parse matches the text case-sensitively against the member names of EFwdStatus and
        /// EFwdType, and it also accepts a numeric string. An unknown name throws
        /// ArgumentException, which propagates out of Parse.
        /// </summary>
        private static void ReadFwd(XmlTextReader xmlReader, Subscriber subS)
        {
            var fwd = new Fwd();
            const String cOnOff = "OnOff";
            const String cFwdStatus = "FwdStatus";
            const String cFwdType = "FwdType";
            const String cNumber = "Number";
            const String cRingCount = "RingCount";
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    fwd.IsOn = sOnOff == "On" ? true : false;
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cFwdStatus)
                {
                    String sFwdStatus = xmlReader.ReadString().Trim();
                    fwd.FwdStatus = (EFwdStatus?)Enum.Parse(typeof(EFwdStatus), sFwdStatus);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cFwdType)
                {
                    String sFwdType = xmlReader.ReadString().Trim();
                    fwd.FwdType = (EFwdType?)Enum.Parse(typeof(EFwdType), sFwdType);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cRingCount)
                {
                    String sRingCount = xmlReader.ReadString().Trim();
                    // RingCount uses the same unsigned conversion as RingTime, so an empty element
                    // throws instead of defaulting to zero.
                    fwd.RingCount = Convert.ToUInt32(sRingCount);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cNumber)
                {
                    fwd.Number = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "Fwd")
                {
                    break;
                }
            }

            if (fwd.IsOn != null)
            {
                subS.SetFwd(fwd);
            }

        }
        /// <summary>
        /// Reads OnOff, Number and the Pass element; Pass is stored as the facility's password,
        /// unchanged apart from trimming.
        /// </summary>
        private static void ReadAcc(XmlTextReader xmlReader, Subscriber subS)
        {
            var acc = new Acc();
            const String cOnOff = "OnOff";
            const String cNumber = "Number";
            const String cPass = "Pass";

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    acc.IsOn = sOnOff == "On" ? true : false;
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cNumber)
                {
                    acc.Number = xmlReader.ReadString().Trim();
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cPass)
                {
                    acc.Password = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "Acc")
                {
                    break;
                }
            }

            if (acc.IsOn != null)
            {
                subS.SetAcc(acc);
            }

        }
        /// <summary>
        /// Lock reads OnOff and Pass only; any other child inside the block is read past and
        /// ignored.
        /// </summary>
        private static void ReadLock(XmlTextReader xmlReader, Subscriber subS)
        {
            var lockFacility = new Lock();
            const String cOnOff = "OnOff";
            const String cPass = "Pass";

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    lockFacility.IsOn = sOnOff == "On" ? true : false;
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cPass)
                {
                    lockFacility.Password = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "Lock")
                {
                    break;
                }
            }

            if (lockFacility.IsOn != null)
            {
                subS.SetLock(lockFacility);
            }

        }
        /// <summary>
        /// Unlike the other helpers, this one sets Dnd on the subscriber as soon as OnOff is read.
        /// If a block holds several OnOff children the last one wins, and a block without OnOff
        /// leaves the earlier Dnd untouched.
        /// </summary>
        private static void ReadDnd(XmlTextReader xmlReader, Subscriber subS)
        {
            const String cOnOff = "OnOff";
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == cOnOff)
                {
                    String sOnOff = xmlReader.ReadString().Trim(); // On | Off
                    subS.SetDnd(new Dnd(sOnOff == "On" ? true : false));
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement &&
                    xmlReader.Name == "Dnd")
                {
                    break;
                }
            }
        }
        /// <summary>
        /// DndStat holds its On/Off value as direct text rather than in a child element, so a
        /// single ReadString suffices and no end-tag search is needed. For example,
        /// &lt;DndStat&gt;On&lt;/DndStat&gt; sets Dnd on.
        /// </summary>
        private static void ReadDndStat(XmlTextReader xmlReader, Subscriber subS)
        {
            String sOnOff = xmlReader.ReadString().Trim(); // On | Off
            subS.SetDnd(new Dnd(sOnOff == "On" ? true : false));
        }
    }
}
