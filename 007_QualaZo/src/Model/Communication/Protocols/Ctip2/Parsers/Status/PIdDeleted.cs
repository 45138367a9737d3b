/*
 * Pulls the Id value from an IdDeleted status block and reports it through the base parser's
 * result event as a ProtocolObjectId. Reading stops at the closing IdDeleted tag; without a
 * non-blank Id nothing is reported and false is returned.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Status
{
    class PIdDeleted : Parser
    {
        public PIdDeleted()
        {
            ParentNode = "Status";
            ParsesNode = "IdDeleted";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool parsed = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            ProtocolObjectId protocolObjectId = null;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Id")
                    {
                        // Trimming makes a whitespace-only Id count as empty, so it is skipped.
                        string id = xmlReader.ReadString().Trim();
                        if (id != null && id != string.Empty)
                        {
                            // If several Id elements appear, the last non-blank one wins.
                            protocolObjectId = new ProtocolObjectId(id);
                            parsed = true;
                        }
                    }
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                    break;
            }

            // The event fires once, after the loop, with the final Id.
            if (protocolObjectId != null)
            {
                parsed = true;
                FireParseResult(this, new DataEventArgs<object>(protocolObjectId));
            }
            return parsed;
        }
    }
}
