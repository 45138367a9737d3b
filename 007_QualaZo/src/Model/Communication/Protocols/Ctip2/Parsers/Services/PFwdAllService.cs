/*
 * Turns a FwdAll element of an incoming XML stream into a ServiceFwdAll object. Parse reads the
 * element's children up to its closing tag, gathers OnOff and Number into one FwdAllParam, wraps
 * it and passes it to subscribers through the ParsingResult event.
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
    class PFwdAllService : Parser
    {
        public PFwdAllService(string sParentNode)
        {
            this.ParentNode = sParentNode;
            // Parse acts only when the reader stands on an element with exactly this
            // case-sensitive name.
            this.ParsesNode = "FwdAll";
        }

        /// <summary>
        /// Parsuje słowo.
        /// </summary>
        /// <param name="xmlReader">Moduł wyciągający z treści xmla.</param>
        /// <returns>Wynik parsowania.</returns>
        protected override bool Parse(System.Xml.XmlTextReader xmlReader)
        {
            bool isMyId = false;

            FwdAllParam paramFWD = null;

            if (xmlReader.Name == ParsesNode)
            {
                paramFWD = new FwdAllParam();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        #region unaryTags
                        // Reads and trims the child's text content; children with other names are
                        // consumed here and ignored.
                        string sValue = xmlReader.ReadString().Trim();

                        switch (xmlReader.Name)
                        {
                            case "OnOff":
                                // Enum.Parse is case-sensitive; an unknown name or empty text
                                // throws, and no result is fired.
                                paramFWD.OnOff = (EOnOff)Enum.Parse(typeof(EOnOff), sValue);
                                break;

                            case "Number":
                                paramFWD.Number = sValue;
                                break;
                        }
                        #endregion
                    }

                    else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    {
                        // Stops at this element's own closing tag. If the stream ends first, the
                        // loop also ends and the partly filled parameters are still reported.
                        break;
                    }
                }

                if (paramFWD != null)
                {
                    var service = new ServiceFwdAll() { FwdAll = paramFWD };
                    if (service != null)
                    {
                        this.FireParseResult(this, new DataEventArgs<object>(service));
                    }

                }

            }

            // isMyId is never set in this method, so the result is false even when a service was
            // raised.
            return isMyId;
        }
    }
}
