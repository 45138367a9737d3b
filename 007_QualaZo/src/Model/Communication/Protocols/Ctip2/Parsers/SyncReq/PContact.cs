/*
 * Parses one Contact element into a RowContact and passes it on through FireParseResult. Child
 * elements are matched by name and copied into the row after trimming. Phone children go to a
 * nested PPhone parser, whose ParsingResult callback adds each phone to the same contact. GroupId
 * may repeat, and each occurrence adds a group. Reading ends at the end element named by
 * ParsesNode.
 */
using System;
using System.Xml;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq
{
    class PContact : Parser
    {
        /// <summary>
        /// Created fresh at the start of each Parse call and shared with pPhone_ParsingResult,
        /// which adds phones to it while the nested parser runs.
        /// </summary>
        RowContact contact;
        public PContact( string sParentNode )
        {
            ParentNode = sParentNode;
            ParsesNode = "Contact";
            contact = null;
        }

        #region Parser Members

        protected override bool Parse( XmlTextReader xmlReader )
        {
            bool result = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            // Because the contact exists before any reading, the null check after the loop always
            // passes. An event fires even when no child element was recognized.
            contact = new RowContact();

            while( xmlReader.Read() )
            {
                if( xmlReader.NodeType == System.Xml.XmlNodeType.Element )
                {
                    if( xmlReader.Name == "ContactId" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        // uint.Parse throws on empty or non-numeric text, and nothing in this
                        // method catches it, so such input ends Parse with an exception.
                        contact.ContactId = uint.Parse( id );
                        result = true;
                    }
                    else if( xmlReader.Name == "Name" )
                    {
                        contact.Name = xmlReader.ReadString().Trim();
                    }
                    else if( xmlReader.Name == "ExtNo" )
                    {
                        contact.ExtNo = xmlReader.ReadString().Trim();
                    }
                    else if( xmlReader.Name == "IdExtNo" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        // ushort.Parse also throws for values above 65535, for example 70000.
                        contact.IdExtNo = ushort.Parse( id );
                    }
                    else if( xmlReader.Name == "Favourite" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        // Any nonzero number maps to true, so 0 gives false and 2 gives true. Text
                        // that is not a number raises FormatException from int.Parse, which this
                        // ArgumentException handler does not catch.
                        try
                        {
                            int enumInt = int.Parse( id );
                            contact.Favourite = Convert.ToBoolean( enumInt );
                        }
                        catch( ArgumentException )
                        {
                            //wartość nie należy do struktury wyliczeniowej
                            System.Console.WriteLine(
                                "'{0}' is not a member of the boolean (0,1) enumeration.", id );
                        }
                    }
                    else if( xmlReader.Name == "Private" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        try
                        {
                            int enumInt = int.Parse( id );
                            contact.Private = Convert.ToBoolean( enumInt );
                        }
                        catch( ArgumentException )
                        {
                            //wartość nie należy do struktury wyliczeniowej
                            System.Console.WriteLine(
                                "'{0}' is not a member of the boolean (0,1) enumeration.", id );
                        }
                    }
                    else if( xmlReader.Name == "DefaultPhoneId" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        contact.DefaultPhoneId = int.Parse( id );
                    }
                    else if( xmlReader.Name == "Type" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        try
                        {
                            // The true argument makes matching case-insensitive, so a member name
                            // in any letter case is accepted. An unknown name is written to the
                            // console and leaves Type unchanged.
                            contact.Type = (ContactType)Enum.Parse( typeof( ContactType ), id, true );
                        }
                        catch( ArgumentException )
                        {
                            //wartość nie należy do struktury wyliczeniowej
                            System.Console.WriteLine(
                                "'{0}' is not a member of the ContactType enumeration.", id );
                        }
                    }
                    else if( xmlReader.Name == "Phone" )
                    {
                        // A new PPhone is created for each Phone element and subscribed to
                        // pPhone_ParsingResult. It reads from the same reader, so this loop
                        // resumes wherever the nested parser stops.
                        PPhone pPhone = new PPhone( "Phone" );
                        pPhone.ParsingResult += pPhone_ParsingResult;
                        pPhone.Read( xmlReader );
                    }
                    else if( xmlReader.Name == "GroupId" )
                    {
                        string id = xmlReader.ReadString().Trim();
                        // Each GroupId element adds one group, so a contact can belong to several
                        // groups.
                        contact.AddGroup( uint.Parse( id ) );
                    }
                    else if( xmlReader.Name == "IM" )
                    {
                        contact.IM = xmlReader.ReadString().Trim();
                    }
                    else if( xmlReader.Name == "Info" )
                    {
                        contact.Info = xmlReader.ReadString().Trim();
                        //a tutaj zamiana '\r\n' na Environment.NewLine
                        if( !string.IsNullOrEmpty( contact.Info ) )
                        {
                            // The verbatim string matches a literal backslash-r backslash-n
                            // sequence in the text, not real line breaks. For example,
                            // Line1\r\nLine2 sent as plain characters becomes two lines.
                            contact.Info = contact.Info.Replace( @"\r\n", Environment.NewLine );
                        }
                    }
                }
                else if( xmlReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlReader.Name == ParsesNode )
                {
                    // Only the end of the Contact element stops the loop; end tags of child
                    // elements are passed over.
                    break;
                }
            }
            if( contact != null )
            {
                result = true;
                FireParseResult( this, new DataEventArgs<object>( contact ) );
            }
            return result;
        }
        void pPhone_ParsingResult( object sender, DataEventArgs<object> e )
        {
            // Data that is not a RowPhone, including null, is ignored.
            RowPhone phone = e.Data as RowPhone;
            if( phone != null )
            {
                contact.AddPhone( phone.PhoneId,
                    phone.MobilePhone,
                    phone.CLIR,
                    phone.Number,
                    phone.CmtType,
                    phone.Comment,
                    phone.ServiceId,
                    phone.DefaultNo );
            }
        }
        #endregion
    }
}
