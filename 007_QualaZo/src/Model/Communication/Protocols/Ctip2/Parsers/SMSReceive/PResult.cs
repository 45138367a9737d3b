/*
 * Turns an SMS receive event in XML into a SMSReceive object and hands it to listeners through
 * FireParseResult. The constructor sets the parent node to SMS and the handled node to Receive_EV.
 * Parse then reads child elements until the end tag of Receive_EV and fills the object one field
 * at a time. A bad date, enum name or buffered flag is printed to the console and that field is
 * left unset, while parsing carries on. Parse returns true on every path, and listeners get null
 * when the end tag is never reached.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSReceive
{
    internal class PResult : Parser
    {
        //////////////              fields              //////////////////
        private QualaZo.Model.Communication.Protocols.Ctip2.SMSReceive smsRec;

        //////////////              constructors        //////////////////
        public PResult()
        {
            ParentNode = "SMS";
            ParsesNode = "Receive_EV";
            // smsRec is replaced by a new object at the start of each Parse call, so no field
            // carries over from one message to the next.
            smsRec = null;            
        }

        //////////////              methods             //////////////////
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;
            bool parsesNodeFound = false;

            //no white space in the xmlReader
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            smsRec = new Protocols.Ctip2.SMSReceive();

            // Reads forward from the reader's current position; the loop stops at the Receive_EV
            // end tag or when input runs out.
            while (xmlReader.Read())
            {                
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Elements are matched by name alone, at any depth; ReadString takes the
                    // element's text content, which is then trimmed.
                    if (xmlReader.Name == "RecvTime")
                    {
                        string recvTime = xmlReader.ReadString().Trim();
                        try
                        {
                            // DateTime.Parse follows the current culture; on failure RecvTime
                            // keeps whatever value the new object had.
                            smsRec.RecvTime = DateTime.Parse(recvTime);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the DateTime enumeration.", recvTime);
                        }
                        catch (FormatException)
                        {
                            Console.WriteLine("'{0}' is not a member of the DateTime enumeration.", recvTime);
                        }

                    }
                    else if (xmlReader.Name == "SMSId")
                    {
                        string sMSId = xmlReader.ReadString().Trim();
                        smsRec.SMSId = sMSId;
                        // result is set here, but each ending path after the loop sets it to true
                        // in any case.
                        result = true;

                    }
                    else if (xmlReader.Name == "Number")
                    {
                        string number = xmlReader.ReadString().Trim();
                        smsRec.Number = number;

                    }
                    else if (xmlReader.Name == "Type")
                    {
                        string type = xmlReader.ReadString().Trim();
                        try
                        {
                            // Parsing ignores letter case, so a member name in any case is
                            // accepted; Enum.Parse also accepts a numeric string, even one that
                            // matches no member.
                            smsRec.Type = (QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeSMSNumber)Enum.Parse(typeof(QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeSMSNumber), type, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ETypeSMSNumber enumeration.", type);
                        }

                    }
                    else if (xmlReader.Name == "TypeSMS")
                    {
                        string typeSMS = xmlReader.ReadString().Trim();
                        try
                        {
                            smsRec.TypeSMS = (QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSMS)Enum.Parse(typeof(QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSMS), typeSMS, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ETypeOfSMS enumeration.", typeSMS);
                        }

                    }
                    else if (xmlReader.Name == "Text")
                    {
                        smsRec.Text = xmlReader.ReadString().Trim();

                    }
                    else if (xmlReader.Name == "UserData")
                    {
                        smsRec.UserData = xmlReader.ReadString().Trim();

                    }
                   
                    else if (xmlReader.Name == "Buffered")
                    {
                        string buffered = xmlReader.ReadString().Trim();
                        try
                        {
                            // The text must be an integer: "0" gives false and any other integer,
                            // such as "1" or "2", gives true; text such as "true" fails in
                            // Int32.Parse with a FormatException.
                            smsRec.Buffered = Convert.ToBoolean(Int32.Parse(buffered));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", buffered);
                        }
                        catch (FormatException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", buffered);
                        }

                    }                  


                }
                // Only the end tag named ParsesNode stops the loop; end tags of child elements are
                // passed over.
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {                   
                    if (xmlReader.Name == ParsesNode)
                    {
                        parsesNodeFound = true;
                        break;

                    }
                }
        
            }

            if (parsesNodeFound)
            {               
                // An unbuffered message is stamped with the local time now, which overwrites any
                // RecvTime read from the XML; a buffered one keeps the parsed time.
                if (!smsRec.Buffered)                
                    smsRec.RecvTime = DateTime.Now;  

                if (smsRec != null)
                {
                    result = true;
                    // Listeners get this same object, already stamped.
                    this.FireParseResult(this, new DataEventArgs<object>(smsRec));
                }
                else
                {
                    result = true;
                    this.FireParseResult(this, new DataEventArgs<object>(null));
                }
                              
            }
            else if (!parsesNodeFound)
            {
                // Input ended without the Receive_EV end tag, so listeners receive null and the
                // partly filled object is dropped.
                result = true;
                this.FireParseResult(this, new DataEventArgs<object>(null));
            }


            return result;

    
        }

        
    }
}
