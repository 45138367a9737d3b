/*
 * Parses a Salt_ANS reply under the Log node into a GetSaltResult, which is kept in the public
 * SaltResult field and sent out through FireParseResult.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.GetSalt
{
    internal class PResult : Parser
    {
        //Nazwa schowka wynikowego
        public GetSaltResult SaltResult;
        
        public PResult()
        {
            ParentNode = "Log";
            ParsesNode = "Salt_ANS";

            SaltResult = null;
        }
        
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool parseResult = false;
            
            bool nodeLog = false;

            xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

            // The loop stops at the first EndElement node it meets, whatever its name. Each Salt
            // element replaces SaltResult with its trimmed text, so a later Salt overrides an
            // earlier one.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Salt")
                    {
                        string value = xmlReader.ReadString().Trim();
                        SaltResult = new GetSaltResult(value);
                        parseResult = true;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    nodeLog = true; break;
                }
            }

            // Both branches return true and fire. If an end element was reached, the current
            // SaltResult is sent; it may be null, or left over from an earlier call, when no Salt
            // appeared. If the input ran out first, null is sent.
            if (nodeLog)
            {
                parseResult = true;
                FireParseResult(this, new DataEventArgs<object>(SaltResult));
            }
            else if (!nodeLog)
            {
                parseResult = true;
                FireParseResult(this, new DataEventArgs<object>(null));
            }

            return parseResult;
        }
    }
}
