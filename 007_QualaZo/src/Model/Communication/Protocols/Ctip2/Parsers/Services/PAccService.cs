/*
 * Reads an Acc block, found under the parent node named at construction, into an AccParam. It
 * wraps that in a ServiceAcc and reports it through FireParseResult.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services
{
    class PAccService : Parser
    {
        public PAccService(String sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "Acc";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool bResult = false;
            AccParam accParam = null;

            // The caller must leave the reader on the Acc start tag; on any other node nothing is
            // read or reported, and Parse returns false.
            if (xmlReader.Name == this.ParsesNode)
            {
                accParam = new AccParam();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string value = xmlReader.ReadString().Trim();

                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                // Enum.Parse is case-sensitive here because the text is not
                                // upper-cased, and an unmatched value throws.
                                accParam.OnOff = (EOnOff)Enum.Parse(typeof(EOnOff), value);
                                break;
                            case "Id":
                                // Only the presence of Id counts: its text is discarded, and it
                                // alone makes Parse return true.
                                bResult = true;
                                break;
                            case "Number":
                                accParam.Number = value;
                                break;
                            case "Pass":
                                accParam.Pass = value;
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }

                // The result fires even when no Id arrived, so a block holding only Number reports
                // a ServiceAcc yet Parse returns false.
                if (accParam != null)
                {
                    ServiceAcc serviceAcc = new ServiceAcc{Acc = accParam};
                    if (serviceAcc != null)
                    {
                        FireParseResult(this, new DataEventArgs<Object>(serviceAcc));
                    }
                }
            }

            return bResult;
        }
    }
}
