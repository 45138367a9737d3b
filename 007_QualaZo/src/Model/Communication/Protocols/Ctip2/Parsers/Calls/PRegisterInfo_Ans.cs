using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.CallsState;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
	/// <summary>
	/// Parser komendy odpowiedzi na żądanie informacji o aktualnej rejestracji.
	/// </summary>
    internal class PRegisterInfo_Ans : Parser
    {
        #region Parser implementation
        /// <summary>
        /// Konstruktor "PRegisterInfo_Ans" generuje od konkretnej informacji o central
        /// </summary>
        public PRegisterInfo_Ans()
        {
            ParentNode = "Calls";
            ParsesNode = "RegisterInfo_ANS";
        }

        /// <summary>
        /// Parsuje node "Calls" następnie "RegisterInfo"
        /// </summary>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            var parseResult = false;
			// utworzenie naszej struktury
			var lrInfo = new RegisterInfo();

            // A null reader returns false without raising any event.
            if (xmlReader != null)
            { 
                xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

                var nodeRegisterInfo = false;
				// szukamy w lini danego nxml tagu
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
							// wpisanie danej do struktury z xml dla ExtNo oraz odczytanie jego wartosci
							// id, czianel, komentarz
                            case "ExNo":
                                lrInfo.ExtNo = xmlReader.ReadString().Trim();
                                break;
                            case "Id":
                                lrInfo.Id = xmlReader.ReadString().Trim();
                                break;
                            case "ChannelIn":
                                // Int32.Parse throws on an empty or non-numeric ChannelIn, which
                                // aborts the whole parse.
                                lrInfo.ChannelIn = Int32.Parse(xmlReader.ReadString().Trim());
                                break;
                            case "Comment":
                                lrInfo.Comment = xmlReader.ReadString().Trim();
                                break;
                            case "Object":
                                lrInfo.ObjectNum = xmlReader.ReadString().Trim();
                                break;
							case "Status":                              // status do enuma
                                String value = xmlReader.ReadString().Trim();
                                try
                                {
                                    // The parse ignores case; an unknown status only logs to the
                                    // console and leaves State unchanged.
                                    lrInfo.State = (ELineParamState)Enum.Parse(typeof(ELineParamState), value, true);

                                }
                                catch (ArgumentException)
                                {
                                    Console.WriteLine("'{0}' is not a member of the ELineParamState enumeration.", value);
                                }
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        // Only the RegisterInfo_ANS end tag finishes the record; other end tags
                        // are skipped.
                        if (xmlReader.Name == ParsesNode)
                        {
                            nodeRegisterInfo = true; 
                            break;
                        }
                    }
                }

                // The result is raised only when the closing tag was reached; a reply cut short
                // fires nothing and returns false.
                if (nodeRegisterInfo)
                {
                    FireParseResult(this, new DataEventArgs<object>(lrInfo));	// wywolanie eventu tego wyniku parsera
                    parseResult = true;
                }
            }
			// zwracamy czy udalo sie dodac info do struktury
            return parseResult;
        }
        #endregion
    }
}
