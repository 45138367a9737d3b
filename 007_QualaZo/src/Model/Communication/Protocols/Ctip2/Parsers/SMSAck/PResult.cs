/*
 * Parses an Acknowledge_EV element under SMS into a new SMSAck on each call, filling the SMS id,
 * status, ack id, buffered flag and receive time. The filled object is published when the closing
 * tag is found, and null is published otherwise. Status or date text that cannot be parsed is
 * written to the console and the field is skipped.
 */
using QualaZo.QualaZo_II.Tools;
using System.Xml;
using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck
{
    internal class PResult : Parser
    {
        /// <summary>
        /// Replaced at the start of every Parse, so it holds only the latest acknowledgement.
        /// </summary>
        private Ctip2.SMSAck smsAck;

        public PResult() : base()
        {
            ParentNode = "SMS";
            ParsesNode = "Acknowledge_EV";
            smsAck = null;

        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool retVal = false;
            bool nodeFound = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            smsAck = new Ctip2.SMSAck();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "SMSId")
                    {
                        string id = xmlReader.ReadString().Trim();
                        smsAck.SMSId = id;
                        retVal = true;
                    }
                    else if (xmlReader.Name == "Status")
                    {
                        string status = xmlReader.ReadString().Trim();
                        try
                        {
                            // Case-insensitive match against SMSAcknowledgeStatus names.
                            smsAck.Status = (SMSAcknowledgeStatus)Enum.Parse(typeof(SMSAcknowledgeStatus), status, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the SMSAcknowledgeStatus enumeration.", status);
                        }
                    }
                    else if (xmlReader.Name == "ACKId")
                    {
                        string ackId = xmlReader.ReadString().Trim();
                        smsAck.ACKId = ackId;
                    }
                    else if (xmlReader.Name == "Buffered")
                    {
                        string bufferd = xmlReader.ReadString().Trim();
                        try
                        {
                            // "0" gives false and any other integer, such as "2", gives true.
                            smsAck.Buffered = Convert.ToBoolean(Int32.Parse(bufferd));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", bufferd);
                        }
                    }

                    else if (xmlReader.Name == "RecvTime")
                    {
                        string recv = xmlReader.ReadString().Trim();
                        try
                        {
                            // DateTime.Parse reads the text using the thread's current culture.
                            smsAck.RecvTime = DateTime.Parse(recv);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the DateTime enumeration.", recv);
                        }
                        catch (FormatException)
                        {
                            Console.WriteLine("'{0}' is not a member of the DateTime enumeration.", recv);
                        }
                    }
                }
                else
                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (xmlReader.Name == ParsesNode)
                        {
                            nodeFound = true;
                            break;
                        }
                    }
            }

            // smsAck is never null here because Parse creates it first, so the null branch below
            // is not taken when the tag was found.
            if (nodeFound)
            {
                if (smsAck != null)
                {
                    retVal = true;
                    FireParseResult(this, new DataEventArgs<object>(smsAck));
                }
                else
                {
                    retVal = true;
                    FireParseResult(this, new DataEventArgs<object>(null));
                }
            }
            else
            {
                // Reader ran out without the closing tag: null is published and true is returned.
                if (!nodeFound)
                {
                    retVal = true;
                    FireParseResult(this, new DataEventArgs<object>(null));
                }
            }

            return retVal;
        }
    }
}
