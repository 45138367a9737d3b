/*
 * Reads a FwdOnBusy block, found under the parent node named at construction, into a
 * FwdOnBusyParam holding OnOff and Number. It reports that wrapped in a ServiceFwdOnBusy.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services
{
    class PFwdOnBusyService:Parser
    {
        public PFwdOnBusyService(String sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "FwdOnBusy";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            // bResult is never set to true here, so Parse returns false even when it reports a
            // result.
            bool bResult = false;
            FwdOnBusyParam fwdOnBusyParam = null;

            // The reader must already be on the FwdOnBusy start tag; otherwise nothing is read or
            // reported.
            if (xmlReader.Name == this.ParsesNode)
            {
                fwdOnBusyParam = new FwdOnBusyParam();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string value = xmlReader.ReadString().Trim();

                        // Only OnOff and Number are kept; any other child element is read past and
                        // ignored.
                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                // Case-sensitive match against EOnOff names; an unmatched value
                                // throws from Enum.Parse.
                                fwdOnBusyParam.OnOff = (EOnOff)Enum.Parse(typeof(EOnOff), value);
                                break;
                            case "Number":
                                fwdOnBusyParam.Number = value;
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }

                if (fwdOnBusyParam != null)
                {
                    ServiceFwdOnBusy serviceFwdOnBusy = new ServiceFwdOnBusy {FwdOnBusy = fwdOnBusyParam};
                    if (serviceFwdOnBusy != null)
                    {
                        FireParseResult(this, new DataEventArgs<Object>(serviceFwdOnBusy));
                    }
                }
            }

            return bResult;
        }
    }
}
