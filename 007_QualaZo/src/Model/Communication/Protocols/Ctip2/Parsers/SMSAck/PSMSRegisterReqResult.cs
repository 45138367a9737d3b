/*
 * Builds an SMSRegisterInfoAns from the elements inside RegisterInfo_ANS and hands it on through a
 * parse result. ExternalSMS text is matched to an EExternalSMSAccess member name, ignoring case,
 * and the mere presence of a LongSMS element sets LongSMS to true. Elements with other names are
 * passed over without error. A result is raised and true returned whether reading stops at the
 * closing RegisterInfo_ANS tag or the reader runs out first.
 */
using System;
using System.Xml;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck
{
    /// <summary>
    /// Szkielet wspolny dla wszystkich parserow o nazwie XXXX_ANS
    /// </summary>
    internal class PSMSRegisterReqResult : Parser
    {
        private SMSRegisterInfoAns smsInfoAns;

        public PSMSRegisterReqResult()
            : base()
        {
            ParentNode = "SMS";
            ParsesNode = "RegisterInfo_ANS";
            this.smsInfoAns = null;
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ret = false;

            bool readingFinished = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            // A fresh answer object is made on each call, so values from an earlier message never
            // carry over into this one.
            smsInfoAns = new SMSRegisterInfoAns();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "ExternalSMS")
                    {
                        string s = xmlReader.ReadString().Trim();
                        try
                        {
                            // Matching ignores case; text that matches no member only writes a
                            // console line and leaves ExternalSMS as it was, and parsing
                            // continues.
                            smsInfoAns.ExternalSMS = (EExternalSMSAccess) Enum.Parse(typeof(EExternalSMSAccess), s, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the EExternalSMSAccess enumeration.", s);
                        }
                        

                    }
                    else if (xmlReader.Name == "LongSMS")
                    {
                        // The element's content is not read; an empty or a non-empty LongSMS
                        // element has the same effect.
                        smsInfoAns.LongSMS = true;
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
                //2.1 Rejestracja powiodla sie
                if (smsInfoAns != null)
                {
                    ret = true;
                    this.FireParseResult(this, new DataEventArgs<object>(smsInfoAns));
                }
            }
            else
            {
                if (!readingFinished)
                {
                    ret = true;
                    this.FireParseResult(this, new DataEventArgs<object>(smsInfoAns));
                }

            }
            return ret;
        }
    }
}
