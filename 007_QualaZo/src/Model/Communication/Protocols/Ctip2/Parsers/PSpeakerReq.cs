using QualaZo.QualaZo_II.Tools;
using System.Xml;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// Parser zapytan SpeakerReq oraz podobnych
    /// Rozpoznaje skladnie XML, nie przetwarza zadnych danych - zdarzenia przekazuje dalej lokalnie
    /// </summary>
    internal class PSpeakerReq : Parser
    {
        /// <summary>
        /// Handles the Term element by handing each child tag to another parser; it extracts no
        /// data itself.
        /// </summary>
        public PSpeakerReq()
            : base()
        {
            ParsesNode = "Term";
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
                    // Each child is routed by parent and tag name, so the matching parser consumes
                    // that subtree.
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

            // Always true, even if the stream ended without a closing Term tag.
            ret = true; // the commands are further forwarded

            // A null payload signals that the element was recognised but produced no data of its
            // own.
            FireParseResult(this, new DataEventArgs<object>(null));

            return ret;
        }
    }
}
