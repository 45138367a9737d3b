/*
 * Turns one Subscriber XML element, read forward-only from an XmlTextReader, into a Subscriber
 * object and hands it to FireParseResult. Parse walks the children until the closing Subscriber
 * tag. Plain values go straight to the Subscriber setters. Container elements such as Fwd, Acc or
 * Lock are passed to a Read helper, which consumes the reader up to that container's own end tag
 * and returns, so the outer loop resumes after it. The object is published only when an Id was
 * read, and the returned flag reports the same. _Parse handles a flatter layout in which Dnd,
 * Lock, Acc and Fwd carry their state as element text.
 */
using System;
using System.Xml;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common
{
    #region PSubscriber

    /// <summary>
    /// Keeps no parsed data between calls; each parse builds a fresh Subscriber, and everything
    /// else lives in the reader.
    /// </summary>
    internal class PSubscriber : Parser
    {
        #region Конструкторы

        /// <summary>
        /// ParsesNode is also the end tag name that stops both parse loops.
        /// </summary>
        public PSubscriber(string sParentNode)
        {
            ParentNode = sParentNode;
            ParsesNode = "Subscriber";
        }
        
        #endregion Конструкторы

        #region Приватные/защищенные методы

        #region Реализация виртуальных методов

        /// <summary>
        /// Flat layout: ExtNo and Number both fill the phone number, and the later one wins. Dnd,
        /// Lock, Acc and Fwd are built from their own text and are true only for exactly "ON" in
        /// upper case, so "On" gives false here, the opposite of the nested helpers. AppState,
        /// AppInfo and the FwdAll, FwdOnBusy and FwdNoAnswer rules are not read.
        /// </summary>
        private bool _Parse(XmlTextReader xmlReader)
        {
            bool gRezult = false;
            // Set before the first Read, so whitespace between tags never comes back as a node.
            // Trim still removes spaces inside element text.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            Subscriber s1=new Subscriber();
            // The loop starts with Read, so the node the reader stands on when called is not
            // examined. It stops at the closing Subscriber tag, or when Read returns false at the
            // end of input if that tag never comes.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Id")
                    {
                        string sId = xmlReader.ReadString().Trim();
                        s1.SetId(new ProtocolObjectId(sId));
                        gRezult = true;
                    }
                    else if (xmlReader.Name == "ExtNo")
                        s1.SetPhoneNumber(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "Number")
                        s1.SetPhoneNumber(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "Comment")
                        s1.SetComment(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "State")
                        s1.SetState(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "Dnd")
                        s1.SetDnd(new Model.Communication.Protocols.Ctip2.Services.Dnd
                            ((xmlReader.ReadString().Trim() == "ON") ? true : false));
                    else if (xmlReader.Name == "Lock")
                        s1.SetLock(new Model.Communication.Protocols.Ctip2.Services.Lock
                            ((xmlReader.ReadString().Trim() == "ON") ? true : false));
                    else if (xmlReader.Name == "Acc")
                        s1.SetAcc(new Model.Communication.Protocols.Ctip2.Services.Acc
                            ((xmlReader.ReadString().Trim() == "ON") ? true : false));
                    else if (xmlReader.Name == "Fwd")
                        s1.SetFwd(new Model.Communication.Protocols.Ctip2.Services.Fwd
                            ((xmlReader.ReadString().Trim() == "ON") ? true : false));
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    break;
            }
            // The event and the result depend only on whether SetId ran. A Subscriber with no Id
            // element is dropped without notice, and false is returned.
            if (s1.Id != null)
            {
                gRezult = true;
                FireParseResult(this, new DataEventArgs<object>(s1));
            }
            return gRezult;
        }

        /// <summary>
        /// Example:
        /// &lt;Subscriber&gt;&lt;Id&gt;12&lt;/Id&gt;&lt;Number&gt;201&lt;/Number&gt;&lt;Fwd&gt;&lt;OnOff&gt;On&lt;/OnOff&gt;&lt;Number&gt;300&lt;/Number&gt;&lt;/Fwd&gt;&lt;/Subscriber&gt;
        /// gives Id 12, PhoneNumber 201 and a Fwd that is on with Number 300. The inner Number
        /// never reaches the PhoneNumber branch, because ReadFwd consumes everything up to
        /// &lt;/Fwd&gt;.
        /// </summary>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool gRezult = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            Subscriber s1 = new Subscriber();
            while (xmlReader.Read())
            {
                // DndStat and Dnd both write the Dnd field, so whichever appears later in the
                // element decides the final value. Names are compared case-sensitively, and
                // unknown elements are passed over.
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Id")
                    {
                        string sId = xmlReader.ReadString().Trim();
                        s1.SetId(new ProtocolObjectId(sId));
                        gRezult = true;
                    }
                    else if (xmlReader.Name == "Number")
                        s1.SetPhoneNumber(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "Comment")
                        s1.SetComment(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "State")
                        s1.SetState(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "DndStat")
                        ReadDndStat(xmlReader,s1);
                    else if (xmlReader.Name == "AppState")
                        s1.SetAppState(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "AppInfo")
                        s1.SetDescription(xmlReader.ReadString().Trim());
                    else if (xmlReader.Name == "Dnd")
                        ReadDnd(xmlReader, s1);
                    else if (xmlReader.Name == "Lock")
                        ReadLock(xmlReader, s1);
                    else if (xmlReader.Name == "Acc")
                        ReadAcc(xmlReader, s1);
                    else if (xmlReader.Name == "Fwd")
                        ReadFwd(xmlReader, s1);
                    else if (xmlReader.Name == "FwdAll")
                        ReadFwdAll(xmlReader, s1);
                    else if (xmlReader.Name == "FwdOnBusy")
                        ReadFwdOnBusy(xmlReader, s1);
                    else if (xmlReader.Name == "FwdNoAnswer")
                        ReadFwdNoAnswer(xmlReader, s1);
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    break;
            }
            if (s1.Id != null)
            {
                gRezult = true;
                FireParseResult(this, new DataEventArgs<object>(s1));
            }
            return gRezult;
        }


        /// <summary>
        /// OnOff is true only for exactly "On". RingTime goes through Convert.ToUInt32, which
        /// throws FormatException for non-numeric text and OverflowException for negatives or
        /// values above 4294967295. Nothing here catches either exception, so it leaves Parse.
        /// </summary>
        private void ReadFwdNoAnswer(XmlTextReader xmlReader, Subscriber subS)
        {
            FwdNoAnswer fwd = new FwdNoAnswer();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    fwd.IsOn = (xmlReader.ReadString().Trim() == "On") ? true : false;
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "RingTime")
                {
                    string rCount = xmlReader.ReadString().Trim();
                    fwd.RingTime = Convert.ToUInt32(rCount);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                    fwd.Number = xmlReader.ReadString().Trim();
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "FwdNoAnswer")
                    break;
            }
            // IsOn is nullable and gets a value only from an OnOff element. A container holding
            // just RingTime or Number is therefore discarded, and the subscriber's existing rule
            // (null on a fresh Subscriber) stays.
            if (fwd.IsOn.HasValue)
                subS.SetFwdNoAnswer(fwd);
        }

        /// <summary>
        /// Same pattern as ReadFwdNoAnswer, without a ring time: the rule is kept only if OnOff was
        /// present.
        /// </summary>
        private void ReadFwdOnBusy(XmlTextReader xmlReader, Subscriber subS)
        {
            FwdOnBusy fwd = new FwdOnBusy();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    fwd.IsOn = (xmlReader.ReadString().Trim() == "On") ? true : false;
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                    fwd.Number = xmlReader.ReadString().Trim();
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "FwdOnBusy")
                    break;
            }
            if (fwd.IsOn.HasValue)
                subS.SetFwdOnBusy(fwd);
        }

        /// <summary>
        /// Same pattern again. OnOff decides whether the parsed rule is stored at all.
        /// </summary>
        private void ReadFwdAll(XmlTextReader xmlReader, Subscriber subS)
        {
            FwdAll fwd = new FwdAll();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    fwd.IsOn = (xmlReader.ReadString().Trim() == "On") ? true : false;
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                    fwd.Number = xmlReader.ReadString().Trim();
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "FwdAll")
                    break;
            }
            if (fwd.IsOn.HasValue)
                subS.SetFwdAll(fwd);
        }
        /// <summary>
        /// FwdStatus and FwdType go through Enum.Parse, which here is case-sensitive and throws
        /// ArgumentException for an unknown name. A numeric string is accepted as the underlying
        /// value even when no member has it. RingCount follows the same UInt32 conversion rules as
        /// RingTime.
        /// </summary>
        private static void ReadFwd(XmlTextReader xmlReader, Subscriber subS)
        {
            Fwd fwd=new Fwd();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    fwd.IsOn = (xmlReader.ReadString().Trim() == "On") ? true : false;
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "FwdStatus")
                {
                    string fwdStatus = xmlReader.ReadString().Trim();
                    fwd.FwdStatus = (EFwdStatus) Enum.Parse(typeof (EFwdStatus), fwdStatus);
                }
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "FwdType")
                {
                    string fwdType = xmlReader.ReadString().Trim();
                    fwd.FwdType = (EFwdType) Enum.Parse(typeof (EFwdType), fwdType);
                }
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "RingCount")
                {
                    string rCount = xmlReader.ReadString().Trim();
                    fwd.RingCount =Convert.ToUInt32(rCount);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                    fwd.Number = xmlReader.ReadString().Trim();
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Fwd")
                    break;
            }
            if(fwd.IsOn.HasValue)
                subS.SetFwd(fwd);
        }
        /// <summary>
        /// Pass is stored in Password trimmed but otherwise unchanged. As with the forward rules,
        /// nothing is stored without an OnOff child.
        /// </summary>
        private static void ReadAcc(XmlTextReader xmlReader,Subscriber subS)
        {
            Acc acc = new Acc();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    acc.IsOn = (xmlReader.ReadString().Trim() == "On") ? true : false;
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Number")
                    acc.Number = xmlReader.ReadString().Trim();
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Pass")
                    acc.Password = xmlReader.ReadString().Trim();
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Acc")
                    break;
            }
            if (acc.IsOn.HasValue)
                subS.SetAcc(acc);
        }
        /// <summary>
        /// Same gate as ReadAcc: Password alone is dropped unless OnOff was seen.
        /// </summary>
        private static void ReadLock(XmlTextReader xmlReader, Subscriber subS)
        {
            Lock loc = new Lock();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    loc.IsOn = (xmlReader.ReadString().Trim() == "On") ? true : false;
                else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Pass")
                    loc.Password = xmlReader.ReadString().Trim();
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Lock")
                    break;
            }
            if (loc.IsOn.HasValue)
                subS.SetLock(loc);
        }

        /// <summary>
        /// Has no HasValue gate. Each OnOff child immediately replaces Dnd, so the last one wins,
        /// and a Dnd element without OnOff leaves Dnd unchanged.
        /// </summary>
        private static void ReadDnd(XmlTextReader xmlReader, Subscriber subS)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OnOff")
                    subS.SetDnd(new Model.Communication.Protocols.Ctip2.Services.Dnd
                        ((xmlReader.ReadString().Trim() == "On") ? true : false));
                if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Dnd")
                    break;
            }
        }

        /// <summary>
        /// Reads the DndStat element's own text rather than child elements, so no loop is needed.
        /// "On" means on, and any other text means off.
        /// </summary>
        private static void ReadDndStat(XmlTextReader xmlReader, Subscriber subS)
        {
            subS.SetDnd(new Model.Communication.Protocols.Ctip2.Services.Dnd
                        ((xmlReader.ReadString().Trim() == "On") ? true : false));
        }
        #endregion Реализация виртуальных методов
        #endregion Приватные/защищенные методы
    }
    #endregion PSubscriber
}
