/*
 * Builds a CallsGroupEvent from a Group_EV element found inside Calls. Parse creates a fresh event
 * and then reads the child elements State, Type, Src_Id, Dst_Id and GroupId until the closing
 * Group_EV tag. State and Type are turned into enum values. Any name that is not an enum member is
 * written to the console and leaves that field unset. The filled event is then sent through
 * FireParseResult, and true is returned.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck
{
    internal class PCreateGroupReqResult : Parser
    {
        #region Fields
        /// <summary>
        /// Holds the event under construction. It stays null until Parse runs and is replaced at
        /// the start of every Parse call.
        /// </summary>
        CallsGroupEvent groupEventAns;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// W konstruktorze ustawiane są tagi potomne instancji klasy.
        /// </summary>
        public PCreateGroupReqResult()
        {
            // ParentNode names the enclosing element, and ParsesNode names the element whose end
            // tag finishes parsing.
            ParentNode = "Calls";
            ParsesNode = "Group_EV";
            groupEventAns = null;
        }
        #endregion

        #region Methods
        #region  Algorithm

        /// <summary>
        /// Tag "Calls" <CreateGroup_REQ_SMSAck>
        ///     Tag "Group_EV" <Group_EV>
        ///          Tag "State" <State>Request</State>
        ///          Tag "Type" <Type>Create</Type>
        ///          Tag "Src_Id" <Src_Id>0</Src_Id>
        ///          Tag "Dst_Id" <Dst_Id>20002</Dst_Id>
        ///          Tag "GroupId" <GroupId>Grupa1</GroupId>
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns></returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;
            bool parseOk = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            // A new instance per call means an event already sent to listeners is not changed by a
            // later parse.
            groupEventAns = new CallsGroupEvent();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "State")
                    {
                        // ReadString returns the element's text, and Trim removes surrounding
                        // whitespace, so a value such as " Request " becomes Request.
                        string stateStr = xmlReader.ReadString().Trim();
                        // Zwraca obiekt wyliczeniowy dla danej nazwy.
                        try
                        {
                            // With ignoreCase set to true, text such as request or REQUEST
                            // resolves to the same member as Request. A numeric string such as 5
                            // also parses without error, even when no member has that value.
                            groupEventAns.State = (EGroupState)Enum.Parse(typeof(EGroupState), stateStr, true);
                        }
                        catch (ArgumentException)
                        {
                            // Only ArgumentException is caught, which also covers an empty string.
                            // State then keeps the value CallsGroupEvent gives it, and reading
                            // goes on with the next element.
                            Console.WriteLine("'{0}' is not a member of the EGroupState enumeration.", stateStr);
                        }
                    }
                    else
                        if (xmlReader.Name == "Type")
                        {
                            string typeStr = xmlReader.ReadString().Trim();
                            // Zwraca obiekt wyliczeniowy dla danej nazwy.
                            try
                            {
                                // Type follows the same case-insensitive rule as State, so create
                                // and Create give the same result.
                                groupEventAns.Type = (EGroupType)Enum.Parse(typeof(EGroupType), typeStr, true);
                            }
                            catch (ArgumentException)
                            {
                                // An unknown Type is logged to the console and skipped, so the
                                // event is still reported without a parsed Type.
                                Console.WriteLine("'{0}' is not a member of the EGroupType enumeration.", typeStr);
                            }
                        }
                        else
                            if (xmlReader.Name == "Src_Id")
                            {
                                // The identifiers are kept as trimmed strings, so Dst_Id 20002 is
                                // stored as the text "20002" and not as a number.
                                groupEventAns.Src_Id = (xmlReader.ReadString().Trim());
                            }
                            else
                                if (xmlReader.Name == "Dst_Id")
                                {
                                    groupEventAns.Dst_Id = (xmlReader.ReadString().Trim());
                                }
                                else
                                    if (xmlReader.Name == "GroupId")
                                    {
                                        // Start tags with any other name are ignored without being
                                        // read.
                                        groupEventAns.GroupId = (xmlReader.ReadString().Trim());
                                    }
                }
                else
                {
                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        // End tags other than Group_EV, such as that of State, do not stop the
                        // loop.
                        if (xmlReader.Name == ParsesNode)
                        {
                            parseOk = true;
                            break;
                        }
                    }
                }
            }

            // parseOk is true only when the closing Group_EV tag was reached.
            if (parseOk)
            {
                if (groupEventAns != null)
                {
                    result = true;
                    FireParseResult(this, new DataEventArgs<object>(groupEventAns));
                }
            }
            else
            {
                // This branch runs when the input ended before the closing Group_EV tag. The
                // partly filled event is still sent to listeners, and true is returned.
                if (!parseOk)
                {
                    result = true;
                    FireParseResult(this, new DataEventArgs<object>(groupEventAns));
                }
            }

            return result;
        }
        #endregion
        #endregion
    }
}
