/*
 * Parses a Record_EV event under the Calls element into a RecordEVResult. Parse reads forward from
 * the reader's current position. It copies each known child element's trimmed text into the
 * matching field and stops at the closing Record_EV tag. Only when that closing tag is reached
 * does it raise the result through FireParseResult and return true. If the input ends first,
 * nothing is raised and false is returned.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data.History;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    internal class PRecord : Parser
    {
        public PRecord()
        {
            // These two names pair the parser with the Record_EV element under Calls.
            ParentNode = "Calls";
            ParsesNode = "Record_EV";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool res = false;
           
            // Skipping whitespace nodes keeps the loop from having to step over indentation
            // between elements.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            SeldaRix.Data.History.RecordEVResult record = new RecordEVResult();
            bool foundStopElement = false;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Element names without a case are skipped, so extra children in the event do
                    // not stop parsing.
                    switch (xmlReader.Name)
                    { 
                        case "Src_Id":
                            // ReadString returns the element's text content, and Trim strips
                            // surrounding spaces before it is stored.
                            record.Src_Id = xmlReader.ReadString().Trim();
                            break;
                        case "RecId":
                            record.RecId = xmlReader.ReadString().Trim();
                            break;
                        case "CR":
                            record.CR = xmlReader.ReadString().Trim();
                            break;
                        case "HId":
                            record.HId = xmlReader.ReadString().Trim();
                            break;
                        case "Link":
                            record.Link = xmlReader.ReadString().Trim();
                            break;
                        case "State":
                            String s = xmlReader.ReadString().Trim();
                            try
                            {
                                // The match ignores case, so text that differs from a member name
                                // only in letter case still parses.
                                record.State = (ERecordState)Enum.Parse(typeof(ERecordState), s, true);
                            }
                            catch (ArgumentException)
                            {
                                // An unknown state is only written to the console, and State keeps
                                // its default while parsing goes on.
                                Console.WriteLine("'{0}' is not a member of the ERecordState enumeration.", s);
                            }
                            break;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {        
                    // Only the closing tag of Record_EV ends the loop, so end tags of its child
                    // elements are passed over.
                    if (xmlReader.Name == ParsesNode)
                    {
                        foundStopElement = true;
                        break;
                    }
                }
            }

            // A stream that runs out before the closing Record_EV tag leaves this false, so no
            // result is raised.
            if (foundStopElement)
            {
                     if (record != null)
                    {
                        FireParseResult(this, new DataEventArgs<object>(record));
                        res = true;
                    }
            }
            return res;
        }
    }
}
