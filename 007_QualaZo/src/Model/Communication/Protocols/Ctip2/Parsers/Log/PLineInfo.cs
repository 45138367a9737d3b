/*
 * Turns a LineInfo_ANS XML fragment into a LineLogInfo and passes it on through FireParseResult.
 * Parse reads element by element, filling Comment, Number, Id and RecAccess from each element's
 * trimmed text and ignoring other names, until the closing tag named by ParsesNode or the end of
 * input.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log
{
    class PLineInfo : Parser
    {
        
        public PLineInfo(string sParentNode)
        {
            ParentNode = sParentNode;
            // The loop in Parse stops at an end element with this name.
            ParsesNode = "LineInfo_ANS";
        }

        /// <summary>
        /// Parses the stream
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns>True if parse was succesfull, false otherwise</returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool retVal = false;

            // Make reader return whitespaces but make them insignificant
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            LineLogInfo lLogInfo = new LineLogInfo();

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Comment")
                        lLogInfo.Comment = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "Number")
                        lLogInfo.Number = xmlReader.ReadString().Trim();
                    else if (xmlReader.Name == "Id")
                    {
                        string sId = xmlReader.ReadString().Trim();
                        int iId;

                        // An Id such as "12a" fails to parse and leaves Id unchanged.
                        if (int.TryParse(sId, out iId))
                        {
                            lLogInfo.Id = iId;
                        }
                    }
                    else if (xmlReader.Name == "RecAccess")
                        lLogInfo.RecAccess = (xmlReader.ReadString().Trim() == "1" ? true : false);
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                    break;
            }

            // Success is reported even when no known element was found or input ended before the
            // closing tag.
            retVal = true;
            FireParseResult(this, new DataEventArgs<Object>(lLogInfo));

            return retVal;
        }
    }
}
