using QualaZo.QualaZo_II.Tools;
using System.Xml;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// Parser zapytan SpeakerReq oraz podobnych
    /// Rozpoznaje skladnie XML, nie przetwarza zadnych danych - zdarzenia przekazuje dalej lokalnie
    /// </summary>
    internal class PGetWebToken : Parser
    {
        /// <summary>
        /// Routes each child of the Log element to other parsers; extracts no data itself.
        /// </summary>
        public PGetWebToken()
            : base()
        {
            ParsesNode = "Log";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool ret = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            // W tym miejscu sa sprawdzane otwierajace sie i zamykajace znaczniki XML, wytlumaczenie ponizej
            while (xmlReader.Read())
            {
                //1. pierwszy tag to deklaracja XML 
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }

                //2. tylko otwierajace sie tagi XML. To jest istotne - podczas parsowania tych drugich cala informacja znajdowalaby sie "pod" odpowiednim tagiem otwierajacym i znalazlaby sie podwojnie
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Children are forwarded under parent "Log" so the dispatcher finds their
                    // parser.
                    this.FireFindOtherParserForTag(this, new DataEventMultiArgs<string, string>(ParsesNode, xmlReader.Name));
                }
                //3. zamykajace sie tagi XML
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == ParsesNode)
                    {
                        break;
                    }

                }
            }

            // Always true, whether or not the closing Log tag was found.
            ret = true; // the commands are further forwarded

            // A null payload marks the Log element as handled without data.
            FireParseResult(this, new DataEventArgs<object>(null));

            return ret;
        }
    }
}
