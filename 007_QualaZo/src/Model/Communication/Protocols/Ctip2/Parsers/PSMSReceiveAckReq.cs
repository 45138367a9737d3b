using QualaZo.QualaZo_II.Tools;
using System.Xml;

using QualaZo.Model.ModelApi.Communication.Ctip2;
using log4net;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// Parser zapytan SpeakerReq oraz podobnych
    /// Rozpoznaje skladnie XML, nie przetwarza zadnych danych - zdarzenia przekazuje dalej lokalnie
    /// </summary>
    internal class PSMSReceiveAckReq : Parser
    {
        /// <summary>
        /// Routes each child of the SMS element to another parser; extracts no data itself.
        /// </summary>
        public PSMSReceiveAckReq()
            : base()
        {
            ParsesNode = "SMS";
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
                    // Children are forwarded under parent "SMS" so the dispatcher can pick the
                    // parser for that pair.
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

            // Always true, even if the SMS closing tag was never found.
            ret = true; // the commands are further forwarded

            // A null payload marks the element as handled without data.
            FireParseResult(this, new DataEventArgs<object>(null));

            return ret;
        }
    }
}
