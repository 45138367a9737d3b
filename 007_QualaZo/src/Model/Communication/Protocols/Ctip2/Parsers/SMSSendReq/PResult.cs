using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSSendReq
{
    /// <summary>
    /// Parser for the Sending_ANS answer under SMS. It yields an SMSSendAnswer, or null when
    /// nothing was read.
    /// </summary>
    internal class PResult : Parser
    {
        private SMSSendAnswer smsAnswer;

        public PResult()
            : base()
        {
            ParentNode = "SMS";
            ParsesNode = "Sending_ANS";

            smsAnswer = null;
        }

        ///<summary>Parses the answer to an SMS sending request and fires the result</summary>
        ///<param name="xmlReader">XmlTextReader object containing the document to be parsed or the next fragment to be parsed</param>
        ///<returns>true when the node has been processed</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            bool flag_foundResultValue = false;
            bool flag_foundCId = false;
            bool flag_foundSMSId = false;   

            smsAnswer = null;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "CId")
                    {
                        string tempCIdTag = xmlReader.ReadString().Trim(); //this will correctly go to the text node
                        // The answer object is created only on the first non-empty CId or SMSId.
                        // Empty tags alone never create it.
                        if (!string.IsNullOrEmpty(tempCIdTag) && smsAnswer == null)
                        {
                            smsAnswer = new SMSSendAnswer();
                        }

                        if (smsAnswer != null)
                        {
                            // An answer created earlier by SMSId still gets here with an empty or
                            // non-numeric CId, which is then left unset.
                            int tempCId;
                            if (int.TryParse(tempCIdTag, out tempCId))
                            {
                                smsAnswer.CId = tempCId;
                            }
                        }
                        flag_foundCId = true;
                    }
                    else if (xmlReader.Name == "SMSId")
                    {
                        var tempSMSId = xmlReader.ReadString().Trim(); //this will correctly go to the text node
                        if (!string.IsNullOrEmpty(tempSMSId) && smsAnswer == null)
                        {
                            smsAnswer = new SMSSendAnswer();
                        }

                        if (smsAnswer != null)
                        {
                            // A later SMSId tag overwrites an earlier one. The value is kept as
                            // the trimmed string.
                            smsAnswer.SMSId = tempSMSId;
                        }

                        flag_foundSMSId = true;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == ParsesNode) // /Sending_ANS
                    {
                        // Only a closing Sending_ANS tag marks the answer as complete. Running out
                        // of input does not.
                        flag_foundResultValue = true;
                        break;
                    }
                }
            }

            // Every path returns true. Callers tell success apart only by a null or non-null
            // payload.
            if (flag_foundResultValue)
            {
                if (smsAnswer != null)
                {
                    var readRes = new SMSSendReqResult(smsAnswer);
                    //this was all so fire an event
                    result = true;
                    // The payload is the SMSSendAnswer, not the SMSSendReqResult wrapper.
                    FireParseResult(this, new DataEventArgs<object>(readRes.SMSSendAnswer));
                }
                else
                {
                    result = true;
                    FireParseResult(this, new DataEventArgs<object>(null));
                }
            }
            else if (!flag_foundResultValue)
            {
                result = true;
                // Incomplete input gives a null payload even if CId or SMSId were already read.
                FireParseResult(this, new DataEventArgs<object>(null));
            }

            return result;
        }
    }
}
