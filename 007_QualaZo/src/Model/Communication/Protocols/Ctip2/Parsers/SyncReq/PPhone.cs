/*
 * Builds a RowPhone from the children of a Phone element: the id, number, comment and comment
 * type, service id, and the MobilePhone, CLIR and DefaultNo flags. Parse reads until the closing
 * Phone tag, sets each field whose element appears, and raises FireParseResult with the row.
 * Element names are checked at every depth, so a matching name nested inside an unrecognised child
 * element is also picked up.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq
{
    class PPhone : Parser
    {
        public PPhone (string sParentNode)
        {
            ParentNode = sParentNode;
            ParsesNode = "Phone";
        }
        
		protected override bool Parse(XmlTextReader xmlReader)
        {
            var bRetVal = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            var rowPhone = new RowPhone();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "PhoneId")
                    {
                        var sInstance = xmlReader.ReadString().Trim();
                        rowPhone.PhoneId = uint.Parse(sInstance);
                        bRetVal=true;
                    }
                    else if (xmlReader.Name == "MobilePhone")
                    {
                        var sMobile = xmlReader.ReadString().Trim();
                        try
                        {
                            // Flags arrive as integers: "0" maps to false and any other integer
                            // maps to true, for example "1" or "-1". If ArgumentException is
                            // thrown, the flag is left unchanged and the text is logged to the
                            // console.
                            rowPhone.MobilePhone = Convert.ToBoolean(int.Parse(sMobile));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", sMobile);
                        }
                    }
                    else if (xmlReader.Name == "CLIR")
                    {
                        var sCLIR = xmlReader.ReadString().Trim();
                        try
                        {
                            // CLIR follows the same integer flag rule as MobilePhone.
                            rowPhone.CLIR =Convert.ToBoolean(int.Parse(sCLIR));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", sCLIR);
                        }
                    }
                    else if (xmlReader.Name == "Number")
                    {
                        // Number, Comment and ServiceId are stored as trimmed text with no further
                        // checks.
                        rowPhone.Number = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "CmtType")
                    {
                        var sCommentType = xmlReader.ReadString().Trim();
                        try
                        {
                            // Matching ignores case, so "abc" and "ABC" resolve to the same
                            // member, and Enum.Parse also accepts a numeric string. An empty or
                            // unknown name throws ArgumentException, which leaves CmtType at its
                            // previous value.
                            rowPhone.CmtType = (ETypeOfPhoneComment)Enum.Parse(typeof(ETypeOfPhoneComment), sCommentType, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ETypeOfPhoneComment enumeration.", sCommentType);
                        }
                    }
                    else if (xmlReader.Name == "Comment")
                    {
                        rowPhone.Comment = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "ServiceId")
                    {
                        rowPhone.ServiceId = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "DefaultNo")
                    {
                        var sDefaultNo = xmlReader.ReadString().Trim();
                        try
                        {
                            // DefaultNo follows the same integer flag rule as MobilePhone.
                            rowPhone.DefaultNo = Convert.ToBoolean(int.Parse(sDefaultNo));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", sDefaultNo);
                        }
                    }
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                {
                    break;
                }
            }
            if (rowPhone != null)
            {
                // The row is reported with whatever fields were read; fields that were not set
                // keep their defaults.
                bRetVal = true;
                FireParseResult(this, new DataEventArgs<object>(rowPhone));
            }
            
            return bRetVal;
        }
    }
}
