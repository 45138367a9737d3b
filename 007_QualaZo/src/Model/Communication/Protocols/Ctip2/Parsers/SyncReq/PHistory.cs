/*
 * Reads one HistoryCall element of a history synchronization request from the XML stream and turns
 * it into a RowHistoryCall. Parse walks nodes forward, matches each child element by name, reads
 * its trimmed text and converts it into the matching field; unknown elements are skipped. Enum and
 * 0/1 flag values that fail with an ArgumentException are logged to the console and keep their
 * default, while numeric fields are parsed without a guard. Reading stops at the closing
 * HistoryCall tag, and the record is published through FireParseResult.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq
{
    /// <summary>
    /// This parser is used for allocation of parameters in GSM_CTI2_0.Sync.Req (type=SHIST) request sent by the server.
    /// </summary>

    class PHistory : Parser
    {

        /// <summary>
        /// Contructor which sets two requested fields: parent name node = sParentNode and 
        /// parse name node = "HistoryCall".
        /// </summary>
        /// <param name="sParentNode">Parent node of request which determine synchronization by type and/or
        /// what type of synchronization will be also determine.</param>
        public PHistory(string sParentNode)
        {
            // The parent node comes from the caller, so one parser class serves history records
            // under different synchronization parents; the parsed node name is fixed.
            ParentNode = sParentNode;
            ParsesNode = "HistoryCall";            
        }

        /// <summary>
        /// This method is a implementation of virtual function that allows parse and allocate each history 
        /// record parameters in GSM_CTI2_0.Sync.Req (type=HIST) request.
        /// </summary>
        /// <param name="xmlReader">Pointer to xml view of request</param>
        /// <returns>true- if method works propertly<br></br>
        /// false- id method do not work properly</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ok = false;
            // A fresh record is made for each Parse call, so fields absent from the XML keep the
            // defaults RowHistoryCall gives them rather than values from an earlier record.
            RowHistoryCall hc;
            hc = new RowHistoryCall();

            // Without this, whitespace between tags would come back as extra nodes; skipping them
            // keeps the loop on elements and end tags.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            // Read advances one node at a time; after ReadString consumes an element's text, the
            // loop continues from the following node.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "HId")
                    {
                        string hid = xmlReader.ReadString().Trim();
                        // uint.Parse is not wrapped: text such as "abc" throws FormatException and
                        // "-1" throws OverflowException, and either one leaves Parse without
                        // firing a result.
                        hc.HId = uint.Parse(hid);

                        // ok first records that an HId was read.
                        ok = true;
                    }
                    else if (xmlReader.Name == "StartTime")
                    {
                        hc.StartTime = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "HType")
                    {
                        string hType = xmlReader.ReadString().Trim();
                        try
                        {
                            // Enum.Parse with ignoreCase true matches names regardless of case,
                            // and a numeric string is accepted even when it names no declared
                            // member. An empty or unknown name throws ArgumentException, which is
                            // logged and leaves HType at its default.
                            hc.HType = (Model.ModelApi.Communication.Ctip2.EHistoryType)Enum.Parse(
                                typeof(Model.ModelApi.Communication.Ctip2.EHistoryType), hType, true);
                        }
                        catch (ArgumentException)
                        {
                            // The message goes to standard output only; parsing continues with the
                            // next node.
                            System.Console.WriteLine("'{0}' is not a member of the EHistoryType enumeration.", hType);
                        }
                    }
                    else if (xmlReader.Name == "CType")
                    {
                        string cType = xmlReader.ReadString().Trim();
                        try
                        {
                            hc.CType = (Model.ModelApi.Communication.Ctip2.EHistoryNumberType)Enum.Parse(
                                typeof(Model.ModelApi.Communication.Ctip2.EHistoryNumberType), cType, true);
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the EHistoryNumberType enumeration.", cType);
                        }
                    }
                    else if (xmlReader.Name == "DialNumber")
                    {
                        // Text fields are stored trimmed; an empty element yields an empty string.
                        hc.DialNumber = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "DialClir")
                    {
                        string dialClir = xmlReader.ReadString().Trim();
                        try
                        {
                            // Convert.ToBoolean on an int gives false for 0 and true for any other
                            // value, so "2" becomes true. Non-numeric text makes int.Parse throw
                            // FormatException, which this ArgumentException catch does not handle.
                            hc.DialClir = Convert.ToBoolean(int.Parse(dialClir));
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", dialClir);
                        }
                    }
                    else if (xmlReader.Name == "DialName")
                    {
                        hc.DialName = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "CNumber")
                    {
                        hc.CNumber = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "ColpNumber")
                    {
                        hc.ColpNumber = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "ColpName")
                    {
                        hc.ColpName = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "CClir")
                    {
                        string cClir = xmlReader.ReadString().Trim();
                        try
                        {
                            // CClir and InfoClir share the EHistoryClirType enumeration and the
                            // same case-insensitive parsing.
                            hc.CClir = (Model.ModelApi.Communication.Ctip2.EHistoryClirType)Enum.Parse(
                                typeof(Model.ModelApi.Communication.Ctip2.EHistoryClirType), cClir, true);
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the EHistoryClirType enumeration.", cClir);
                        }
                    }
                    else if (xmlReader.Name == "CName")
                    {
                        hc.CName = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "InfoType")
                    {
                        string infoType = xmlReader.ReadString().Trim();
                        try
                        {
                            hc.InfoType = (Model.ModelApi.Communication.Ctip2.EHistoryInfoType)Enum.Parse(
                                typeof(Model.ModelApi.Communication.Ctip2.EHistoryInfoType), infoType, true);
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the EHistoryInfoType enumeration.", infoType);
                        }
                    }
                    else if (xmlReader.Name == "InfoNumber")
                    {
                        hc.InfoNumber = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "InfoClir")
                    {
                        string iClir = xmlReader.ReadString().Trim();
                        try
                        {
                            hc.InfoClir = (Model.ModelApi.Communication.Ctip2.EHistoryClirType)Enum.Parse(
                                typeof(Model.ModelApi.Communication.Ctip2.EHistoryClirType), iClir, true);
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the EHistoryClirType enumeration.", iClir);
                        }
                    }
                    else if (xmlReader.Name == "InfoName")
                    {
                        hc.InfoName = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "DurationTime")
                    {
                        string durTime = xmlReader.ReadString().Trim();
                        // ushort holds 0 to 65535, so "65536" throws OverflowException; like HId
                        // and Attempts, this parse is not guarded.
                        hc.DurationTime = ushort.Parse(durTime);
                    }
                    else if (xmlReader.Name == "Unread")
                    {
                        string unread = xmlReader.ReadString().Trim();
                        try
                        {
                            // Unread and Record follow the same 0/1 rule as DialClir.
                            hc.Unread = Convert.ToBoolean(int.Parse(unread));
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", unread);
                        }
                    }                    
                    else if (xmlReader.Name == "Record")
                    {
                        string record = xmlReader.ReadString().Trim();
                        try
                        {
                            hc.Record = Convert.ToBoolean(int.Parse(record));
                        }
                        catch (ArgumentException)
                        {
                            System.Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", record);
                        }                       
                    }
                    else if (xmlReader.Name == "Attempts")
                    {
                        string attempts = xmlReader.ReadString().Trim();
                        // int.Parse accepts a leading sign, so "-3" is stored as -3 with no range
                        // check here.
                        hc.Attempts = int.Parse(attempts);
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the HistoryCall end tag ends the loop; end tags of child elements are
                    // passed over.
                    if (xmlReader.Name == ParsesNode)
                    {
                        break;
                    }
                }
            }

            if (hc != null)
            {
                ok = true;
                // Subscribers receive the record as an object, with any fields the XML omitted
                // left at their defaults.
                FireParseResult(this, new QualaZo_II.Tools.DataEventArgs<object>(hc));
            }           

            // Returns true once the record has been published; exceptions from the numeric parses
            // propagate instead of producing false.
            return ok;
        }

    }
}
