/*
 * Turns a Refresh_EV element from the XML stream into a Subscriber and fires it through
 * FireParseResult. Parse walks the event's children in one forward pass on a single XmlTextReader.
 * Text-valued children are copied straight into the Subscriber. Each facility element (Dnd, Lock,
 * Acc, Fwd, FwdAll, FwdOnBusy, FwdNoAnswer) goes to a helper that reads on until that facility's
 * own end tag. Because the helpers advance the same reader, the main loop resumes right after the
 * facility they consumed. The Subscriber is fired only if it ends up with a non-null Id.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common
{
    internal class PSubscriberRefresh : Parser
    {
        /// <summary>
        /// ParentNode comes from the caller. ParsesNode fixes the element this parser handles and
        /// also marks where Parse stops reading.
        /// </summary>
        public PSubscriberRefresh(String sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "Refresh_EV";
        }

        #region Parser members
        protected override bool Parse(XmlTextReader xmlReader)
        {
            // This becomes true as soon as an Id child is read, and it is set true again below
            // whenever the Subscriber ends up with a non-null Id; it is the return value.
            bool isFind = false;
            // Whitespace nodes are skipped, so every Read lands on an element, text or end tag.
            // The setting stays on the reader after this call.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            Subscriber subS = new Subscriber();

            // The loop ends at the Refresh_EV end tag or when the stream runs out, whichever comes
            // first. Elements with other names match no branch and are passed over.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Id")
                    {
                        // ReadString leaves the reader on the Id end tag, so the next Read moves
                        // on to what follows.
                        String val = xmlReader.ReadString().Trim();
                        subS.SetId(new QualaZo.Model.ModelApi.Communication.Ctip2.ProtocolObjectId(val));
                        isFind = true;
                    }

                    else if (xmlReader.Name == "Number")
                        subS.SetPhoneNumber(xmlReader.ReadString().Trim());

                    else if (xmlReader.Name == "Comment")
                        subS.SetComment(xmlReader.ReadString().Trim());

                    else if (xmlReader.Name == "State")
                        subS.SetState(xmlReader.ReadString().Trim());
                   
                    else if (xmlReader.Name == "DndStat")
                        ReadDndStat(xmlReader, subS);

                    else if (xmlReader.Name == "AppState")
                        subS.SetAppState(xmlReader.ReadString().Trim());

                    else if (xmlReader.Name == "AppInfo")
                        subS.SetDescription(xmlReader.ReadString().Trim());

                    else if (xmlReader.Name == "AppInfoTime")
                        subS.AppInfoTime = xmlReader.ReadString().Trim();

                    else if (xmlReader.Name == "CustomState")
                    {
                        // Any exception from reading or parsing is caught, so CustomState becomes
                        // null instead of aborting the event. '12' gives 12, while 'x1' or
                        // '3000000000' gives null.
                        try
                        {
                            subS.CustomState = int.Parse(xmlReader.ReadString().Trim());
                        }
                        catch
                        {
                            subS.CustomState = null;
                        }
                    }

                    // An empty facility element has no end tag for its helper to stop at.
                    else if (xmlReader.IsEmptyElement)
                        continue;

                    else if (xmlReader.Name == "Dnd")
                        ReadDnd(xmlReader, subS);

                    else if (xmlReader.Name == "Lock")
                        ReadLock(xmlReader, subS);

                    else if (xmlReader.Name == "Acc")
                        ReadAcc(xmlReader, subS);

                    else if (xmlReader.Name == "Fwd")
                        ReadFwd(xmlReader, subS);

                    else if (xmlReader.Name == "FwdAll")
                        this.ReadFwdAll(xmlReader, subS);

                    else if (xmlReader.Name == "FwdOnBusy")
                        this.ReadFwdOnBusy(xmlReader, subS);

                    else if (xmlReader.Name == "FwdNoAnswer")
                        this.ReadFwdNoAnswer(xmlReader, subS);

                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                {
                    // Stopping at the event's own end tag keeps the reader from running into
                    // whatever follows in the stream.
                    break;
                }
            }

            // Publication depends on subS.Id, not on isFind: the Subscriber is fired only if its
            // Id is non-null once the loop ends.
            if (subS.Id != null)
            {
                isFind = true;
                FireParseResult(this, new DataEventArgs<object>(subS));
            }

            return isFind;
        }

        /// <summary>
        /// Reads OnOff, RingTime and Number until the FwdNoAnswer end tag; other children are
        /// passed over.
        /// </summary>
        private void ReadFwdNoAnswer(XmlTextReader xmlReader, Subscriber subS)
        {
            QualaZo.Model.Communication.Protocols.Ctip2.Services.FwdNoAnswer fwdNoAnswer = new FwdNoAnswer();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    // Only the exact text On, after trimming, counts as on. 'on', 'Off' or any
                    // other text gives false, and IsOn still counts as present.
                    fwdNoAnswer.IsOn = (xmlReader.ReadString().Trim() == "On" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "RingTime")
                {
                    string ringTime = xmlReader.ReadString().Trim();
                    // This conversion is not guarded: '20' gives 20. Non-numeric text throws
                    // FormatException, and a negative or too-large value throws OverflowException;
                    // either exception propagates out of Parse and no result is fired.
                    fwdNoAnswer.RingTime = Convert.ToUInt32(ringTime);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                {
                    fwdNoAnswer.Number = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "FwdNoAnswer")
                    break;
            }

            // Only a facility that had an OnOff child is applied. One with just a Number, say,
            // never reaches SetFwdNoAnswer.
            if (fwdNoAnswer.IsOn.HasValue)
                subS.SetFwdNoAnswer(fwdNoAnswer);
        }

        /// <summary>
        /// Same pattern as ReadFwdNoAnswer with only OnOff and Number, ending at the FwdOnBusy end
        /// tag.
        /// </summary>
        private void ReadFwdOnBusy(XmlTextReader xmlReader, Subscriber subS)
        {
            QualaZo.Model.Communication.Protocols.Ctip2.Services.FwdOnBusy fwdOnBusy = new FwdOnBusy();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    fwdOnBusy.IsOn = (xmlReader.ReadString().Trim() == "On" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                {
                    fwdOnBusy.Number = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "FwdOnBusy")
                    break;
            }

            if (fwdOnBusy.IsOn.HasValue)
                subS.SetFwdOnBusy(fwdOnBusy);
        }

        /// <summary>
        /// Same pattern with OnOff and Number, ending at the FwdAll end tag; names are compared
        /// exactly, so a Fwd end tag does not stop it.
        /// </summary>
        private void ReadFwdAll(XmlTextReader xmlReader, Subscriber subS)
        {
            QualaZo.Model.Communication.Protocols.Ctip2.Services.FwdAll fwdAll = new FwdAll();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    fwdAll.IsOn = (xmlReader.ReadString().Trim() == "On" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                {
                    fwdAll.Number = xmlReader.ReadString().Trim();
                }
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "FwdAll")
                    break;
            }

            if (fwdAll.IsOn.HasValue)
                subS.SetFwdAll(fwdAll);
        }

        /// <summary>
        /// Besides OnOff and Number, this reads FwdStatus and FwdType as enum names and RingCount
        /// as an unsigned number, ending at the Fwd end tag.
        /// </summary>
        private static void ReadFwd(XmlTextReader xmlReader, Subscriber subS)
        {
            QualaZo.Model.Communication.Protocols.Ctip2.Services.Fwd fwd = new Fwd();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    fwd.IsOn = (xmlReader.ReadString().Trim() == "On" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "FwdStatus")
                {
                    string fwdUnit = xmlReader.ReadString().Trim();
                    // Enum.Parse here is case-sensitive and throws ArgumentException for a name
                    // that EFwdStatus does not define. Nothing in this class catches that
                    // exception.
                    fwd.FwdStatus = (EFwdStatus)Enum.Parse(typeof(EFwdStatus), fwdUnit);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "FwdType")
                {
                    string fwdUnit = xmlReader.ReadString().Trim();
                    fwd.FwdType = (EFwdType)Enum.Parse(typeof(EFwdType), fwdUnit);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "RingCount")
                {
                    String ringCount = xmlReader.ReadString().Trim();
                    // This is the same unguarded conversion as RingTime: '3' gives 3.
                    fwd.RingCount = Convert.ToUInt32(ringCount);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                {
                    fwd.Number = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Fwd")
                    break;
            }

            if (fwd.IsOn.HasValue)
                subS.SetFwd(fwd);
        }

        /// <summary>
        /// Collects OnOff, Number and Pass into an Acc until the Acc end tag.
        /// </summary>
        private static void ReadAcc(XmlTextReader xmlReader, Subscriber subS)
        {
            QualaZo.Model.Communication.Protocols.Ctip2.Services.Acc acc = new QualaZo.Model.Communication.Protocols.Ctip2.Services.Acc();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    acc.IsOn = (xmlReader.ReadString().Trim() == "On" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                {
                    acc.Number = xmlReader.ReadString().Trim();
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Pass")
                {
                    acc.Password = xmlReader.ReadString().Trim();
                }
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Acc")
                {
                    break;
                }
            }

            // IsOn != null is the same test as HasValue in the forwarding helpers: the Acc is
            // applied only when OnOff was present.
            if (acc.IsOn != null)
                subS.SetAcc(acc);
        }

        /// <summary>
        /// Lock carries only OnOff and Pass and follows the same apply-only-with-OnOff rule.
        /// </summary>
        private static void ReadLock(XmlTextReader xmlReader, Subscriber subS)
        {

            QualaZo.Model.Communication.Protocols.Ctip2.Services.Lock lock_ = new QualaZo.Model.Communication.Protocols.Ctip2.Services.Lock();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    lock_.IsOn = (xmlReader.ReadString().Trim() == "On" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Pass")
                {
                    lock_.Password = xmlReader.ReadString().Trim();
                }

                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Lock")
                {
                    break;
                }
            }

            if (lock_.IsOn != null)
                subS.SetLock(lock_);
        }

        /// <summary>
        /// Unlike the other helpers, this one builds no object first. Each OnOff child calls SetDnd
        /// directly, so a Dnd without OnOff leaves the Subscriber's Dnd untouched, and with a
        /// repeated OnOff the last one wins.
        /// </summary>
        private static void ReadDnd(XmlTextReader xmlReader, Subscriber subS)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                {
                    subS.SetDnd(new Dnd((xmlReader.ReadString().Trim() == "On" ? true : false)));

                }
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Dnd")
                {
                    return;
                }
            }
        }

        /// <summary>
        /// DndStat is a text element read in place, not a block. It and a Dnd block both go through
        /// SetDnd, so whichever appears later in the event decides the Subscriber's Dnd.
        /// </summary>
        private static void ReadDndStat(XmlTextReader xmlReader, Subscriber subS)
        {
            subS.SetDnd(new Dnd((xmlReader.ReadString().Trim() == "On" ? true : false)));
        }
        #endregion
    }
}
