using System.Collections.Generic;
using System.Xml;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// Reads the server's answer to the handshake (Stream Get), e.g.
    /// &lt;Stream&gt;&lt;Protocol&gt;&lt;Main&gt;3&lt;/Main&gt;&lt;Sub&gt;2&lt;/Sub&gt;&lt;/Protocol&gt;
    /// &lt;ServerInfo&gt;&lt;Version&gt;..&lt;/Version&gt;&lt;Type&gt;..&lt;/Type&gt;&lt;SerialNumber&gt;..&lt;/SerialNumber&gt;&lt;/ServerInfo&gt;&lt;/Stream&gt;,
    /// and fires the parts found, protocol version first, server info second. A Stream frame with
    /// neither (the WDOk keep-alive) fires nothing.
    /// </summary>
    internal class PStream : Parser
    {
        public PStream()
        {
            ParsesNode = "Stream";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            string main = null, sub = null, version = null, type = null, serialNumber = null;
            bool serverInfo = false;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    ProcessXMLTag(xmlReader);
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case "Main": main = xmlReader.ReadString().Trim(); break;
                        case "Sub": sub = xmlReader.ReadString().Trim(); break;
                        case "ServerInfo": serverInfo = true; break;
                        case "Version": version = xmlReader.ReadString().Trim(); break;
                        case "Type": type = xmlReader.ReadString().Trim(); break;
                        case "SerialNumber": serialNumber = xmlReader.ReadString().Trim(); break;
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == ParsesNode)
                {
                    break;
                }
            }

            List<IServerInfoPart> parts = new List<IServerInfoPart>();
            // A missing Sub counts as 0; a Main or Sub that is no number throws to the parsing
            // manager, which logs it.
            if (main != null)
                parts.Add(new VersionCTIP2(int.Parse(main), string.IsNullOrEmpty(sub) ? 0 : int.Parse(sub)));
            if (serverInfo)
                parts.Add(new ServerInfo(version, type, serialNumber));
            if (parts.Count > 0)
                FireParseResult(this, new DataEventArgs<object>(parts));
            return parts.Count > 0;
        }
    }
}
