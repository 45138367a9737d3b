/*
 * Parses the WebToken_ANS answer found under the Log node into a GetWebTokenResult and reports it
 * through FireParseResult. The loop builds the result from a Token element and stops at the first
 * end element it meets. Parse then always returns true and always fires the event, passing null
 * data if the input ran out before an end element.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.GetWebToken
{
    /// <summary>
    /// Wynik parsowania WebToken
    /// </summary>
    class PResult : Parser
    {
        /// <summary>
        /// Stays null until a Token element is read. Parse never resets it, so a second call on the
        /// same instance keeps the earlier token if no Token appears.
        /// </summary>
        public GetWebTokenResult TokenResults;
        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        public PResult()
        {
            ParentNode = "Log";
            ParsesNode = "WebToken_ANS";
            TokenResults = null;
        }

        /// <summary>
        /// Parsowanie treści
        /// </summary>
        /// <param name="xmlReader">Odczyt treści</param>
        /// <returns></returns>
        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool Result = false;
            bool ReadToLastNode = false;
            //ustawianie obsługi białych znaków
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Token")
                    {
                        
                        string token = xmlReader.ReadString().Trim();
                        TokenResults = new GetWebTokenResult(token);
                        Result = true;
                        
                        
                    }
                   
                }
                else if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // Any end element stops the loop, whatever its name, so only elements that
                    // come before it are examined.
                    ReadToLastNode = true;
                    break;
                }
            }
            // Both branches fire the event and set a true result. They differ only in the data:
            // TokenResults, which may still be null, or an explicit null.
            if (ReadToLastNode)
            {
                Result = true;
                FireParseResult(this, new DataEventArgs<object>(TokenResults));
                
            }
            else if (!ReadToLastNode)
            {
                Result = true;
                FireParseResult(this, new DataEventArgs<object>(null));
              
            }

            return Result;
        }
    }
}
