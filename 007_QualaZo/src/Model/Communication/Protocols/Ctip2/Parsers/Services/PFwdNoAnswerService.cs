/*
 * Reads a FwdNoAnswer block, found under the parent node named at construction, into a
 * FwdNoAnswerParam. It wraps that in a ServiceFwdNoAnswer and reports it through FireParseResult.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services
{
    class PFwdNoAnswerService : Parser
    {
        public PFwdNoAnswerService(String sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "FwdNoAnswer";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            // Nothing in this method sets bResult, so Parse returns false even after reporting a
            // result.
            bool bResult = false;
            FwdNoAnswerParam fwdNoAnswerParam = null;

            // Only runs when the reader already sits on the FwdNoAnswer start tag; otherwise it
            // returns false without reading.
            if (xmlReader.Name == this.ParsesNode)
            {
                fwdNoAnswerParam = new FwdNoAnswerParam();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string value = xmlReader.ReadString().Trim();

                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                // Case-sensitive, since the text is not upper-cased; a value
                                // naming no EOnOff member makes Enum.Parse throw.
                                fwdNoAnswerParam.OnOff = (EOnOff)Enum.Parse(typeof(EOnOff), value);
                                break;
                            case "Number":
                                fwdNoAnswerParam.Number = value;
                                break;
                            case "RingTime":
                                // Must be a whole number from 0 to 65535: "20" gives 20, while
                                // "-1" or "70000" throws OverflowException and non-digits throw
                                // FormatException.
                                fwdNoAnswerParam.RingTime = Convert.ToUInt16(value);
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }

                if (fwdNoAnswerParam != null)
                {
                    ServiceFwdNoAnswer serviceFwdNoAnswer = new ServiceFwdNoAnswer{FwdNoAnswer = fwdNoAnswerParam};
                    if (serviceFwdNoAnswer != null)
                    {
                        FireParseResult(this, new DataEventArgs<Object>(serviceFwdNoAnswer));
                    }
                }
            }

            return bResult;
        }
    }
}
