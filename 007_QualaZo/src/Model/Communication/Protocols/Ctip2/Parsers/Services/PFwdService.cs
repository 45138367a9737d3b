/*
 * Turns a Fwd element of an incoming XML stream into a ServiceFwd object. Parse walks the
 * element's children up to its closing tag, fills one FwdParam from them, wraps it and fires
 * ParsingResult. Its return value tells whether an Id child was present.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services
{
    /// <summary>
    /// Klasa obsługi wiznadrnego parsera usługi forwardu.
    /// </summary>
    class PFwdService : Parser
    {
        public PFwdService(string sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "Fwd";
        }

        /// <summary>
        /// Parsuje słowo.
        /// </summary>
        /// <param name="xmlReader">Moduł wyciągający z treści xmla.</param>
        /// <returns>Wynik parsowania.</returns>
        protected override bool Parse(System.Xml.XmlTextReader xmlReader)
        {
            bool isMyId = false;

            FwdParam paramFWD = null;

            // Parsing starts only at an element named exactly Fwd. At any other position the
            // method returns false without moving the reader.
            if (xmlReader.Name == ParsesNode)
            {
                paramFWD = new FwdParam();
                
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        #region unaryTags
                        // Each child's trimmed text is read before the switch; children with other
                        // names are consumed and ignored.
                        string sValue = xmlReader.ReadString().Trim();

                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                paramFWD.OnOff = (EOnOff)Enum.Parse(typeof(EOnOff), sValue);
                                break;

                            case "Id":
                                // Only the presence of Id matters; its value is not stored.
                                isMyId = true;
                                break;

                            case "Number":
                                paramFWD.Number = sValue;
                                break;
                                
                            case "FwdStatus":
                                // Enum.Parse here and for OnOff and FwdType is case-sensitive; an
                                // unknown name or empty text throws, and no result is fired.
                                paramFWD.FwdStatus = (EFwdStatus)Enum.Parse(typeof(EFwdStatus), sValue);
                                break;

                            case "FwdType":
                                paramFWD.FwdType = (EFwdType)Enum.Parse(typeof(EFwdType), sValue);
                                break;

                            case "RingCount":
                                // Convert.ToUInt16 turns "3" into 3. Non-numeric or empty text
                                // throws FormatException, and values outside 0 to 65535 throw
                                // OverflowException.
                                paramFWD.RingCount = Convert.ToUInt16(sValue);
                                break;
                        }
                        #endregion
                    }
                    else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }

                if (paramFWD != null)
                {
                    var service = new ServiceFwd() { Fwd = paramFWD };
                    if (service != null)
                    {
                        // Subscribers get the ServiceFwd even if the stream ended before the
                        // closing Fwd tag.
                        this.FireParseResult(this, new DataEventArgs<object>(service));
                    }
                }
            }

            return isMyId;
        }
    }
}
