/*
 * Reads a HistoryInfo block inside Calls, takes the integer in LostCounter and reports it through
 * FireParseResult only when positive; if the closing tag is never met it reports null.
 */
using QualaZo.QualaZo_II.Tools;
using System.Xml;
using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.HistoryClr
{
    internal class PResult : Parser
    {
        public PResult() : base()
        {
            ParentNode = "Calls";
            ParsesNode = "HistoryInfo";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool retVal = false;
            bool nodeFound = false;

            int result = 0;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "LostCounter")
                    {
                        string _res = xmlReader.ReadString().Trim();
                        // Int32.Parse throws on non-numeric text, and that exception leaves Parse.
                        result = Int32.Parse(_res);
                        retVal = true;
                    }
                }
                else
                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (xmlReader.Name == ParsesNode)
                        {
                            nodeFound = true;
                            break;
                        }

                    }
            }

            // Traces: LostCounter 3 fires 3 and returns true; LostCounter 0 fires nothing yet
            // returns true; no LostCounter but closing tag present fires nothing and returns
            // false.
            if (nodeFound && result > 0)
            {
                retVal = true;
                FireParseResult(this, new DataEventArgs<object>(result));
            }
            else if (!nodeFound)
            {
                retVal = true;
                FireParseResult(this, new DataEventArgs<object>(null));
            }

            return retVal;
        }
    }
}
