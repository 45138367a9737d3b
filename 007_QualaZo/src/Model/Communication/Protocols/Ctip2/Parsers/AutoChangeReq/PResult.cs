using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.AutoChangeReq
{
    /// <summary>
    /// This parser is used for allocation of parameters in GSM_CTI2_0.AutoChange.Req.Result request sent by the server.
    /// </summary>

    class PResult : Parser
    {
        public AutoChangeReqResult ACResults;

        /// <summary>
        /// Default constructor which sets two requested fields: parent name node = "Sync" and parse name node = "Change_EV".
        /// </summary>
        public PResult()
        {
            ParentNode = "Sync";
            ParsesNode = "Change_EV";
            ACResults = null;
        }

        /// <summary>
        /// This method is a implementation of virtual function that allows parse and allocate each parameters in 
        /// GSM_CTI2_0.AutoChange.Req.Result request.
        /// </summary>
        /// <param name="xmlReader">Pointer to xml view of request</param>
        /// <returns>true- if method works propertly<br></br>
        /// false- id method do not work properly</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ok = false;
            bool fnd = false;

            // Whitespace nodes are skipped, so the loop only meets elements and end tags.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "SyncType")
                    {
                        string sSyncType = xmlReader.ReadString().Trim();
                        try
                        {
                            // The match is case-insensitive, so "shist" and "SHIST" give the same
                            // value. An unknown value leaves ACResults as it was, which is null
                            // unless it was set earlier.
                            ACResults = new AutoChangeReqResult(
                                (ETypeOfSync)Enum.Parse(typeof(ETypeOfSync), 
                                    sSyncType, true));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ETypeOfSync enumeration.", sSyncType);
                        }
                        // ok is set even when the value did not parse. The result below does not
                        // depend on it.
                        ok = true;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // The first end tag of any name stops the loop, including the end of SyncType
                    // itself.
                    fnd = true;
                    break;
                }

            }

            // Both branches return true. When no end tag was met, listeners get null instead of
            // ACResults.
            if (fnd == true)
            {
                ok = true;
                FireParseResult(this, new QualaZo_II.Tools.DataEventArgs<object>(ACResults));
            }
            else if (fnd == false)
            {
                ok = true;
                FireParseResult(this, new QualaZo_II.Tools.DataEventArgs<object>(null));
            }


            return ok;
        }

    }
}
