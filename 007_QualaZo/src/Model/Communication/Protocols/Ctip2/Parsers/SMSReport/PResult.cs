/*
 * Parses a Report_EV element under SMS into a fresh SMSReport, filling SMSId and Status from their
 * child elements. When the closing Report_EV tag is reached, the report is fired. If input ends
 * first, null is fired. Parse returns true on both paths.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSReport
{
    internal class PResult : Parser
    {
        /// <summary>
        /// Replaced with a new SMSReport at the start of every Parse, so reports from earlier
        /// events are never changed afterwards.
        /// </summary>
        private Ctip2.SMSReport smsRec;

        public PResult()
        {
            this.ParentNode = "SMS";
            this.ParsesNode = "Report_EV";
            smsRec = null;
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            bool finished = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            smsRec = new Ctip2.SMSReport();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "SMSId")
                    {
                        string id = xmlReader.ReadString().Trim();

                        smsRec.SMSId = id;

                        // Setting result here has no further effect, since every exit branch below
                        // sets it to true.
                        result = true;

                    }
                    else if (xmlReader.Name == "Status")
                    {
                        string status = xmlReader.ReadString().Trim();

                        try
                        {
                            // ignoreCase is true, so status text matches an enum member regardless
                            // of letter case.
                            smsRec.Status = (SMSReportStatus)Enum.Parse(typeof(SMSReportStatus), status, true);

                        }
                        catch (ArgumentException )
                        {
                            // An unknown status is only written to the console; Status keeps its
                            // previous value and the report is still fired.
                            Console.WriteLine("'{0}' is not a member of the SMSReportStatus enumeration.", status);
                        }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == this.ParsesNode)
                    {
                        finished = true;
                        break;
                    }
                }

            }

            if (finished)
            {
                if (smsRec != null)
                {
                    result = true;
                    FireParseResult(this, new DataEventArgs<object>(smsRec));
                }
                else
                {
                    result = true;
                    FireParseResult(this, new DataEventArgs<object>(null));
                }
            }
            else if (!finished)
            {
                // Input ended without a closing Report_EV tag, so any partly filled report is
                // discarded and null is fired.
                result = true;
                FireParseResult(this, new DataEventArgs<object>(null));
            }
            return result;

        }
    }
}
