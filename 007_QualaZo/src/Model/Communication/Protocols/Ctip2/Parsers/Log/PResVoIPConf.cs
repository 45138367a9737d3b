/*
 * Parses a VoIPConf_ANS element into an IResVoIPConf holding the IP and MAC text read from its IP
 * and MAC child elements. Parse walks the reader up to the closing VoIPConf_ANS tag and then calls
 * FireParseResult once. The object it passes is null unless both values were found.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log
{
    internal class PResVoIPConf : Parser
    {
        public PResVoIPConf(string sParentNode)
        {
            ParentNode = sParentNode;
            ParsesNode = "VoIPConf_ANS";
        }
        
        protected override bool Parse(XmlTextReader xmlReader)
        {
            var bRetVal = false;
            // With whitespace handling off, whitespace nodes are never returned, so only elements
            // and end elements reach the checks below.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            string sIP=null;
            string sMac = null;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "IP")
                    {
                        sIP = xmlReader.ReadString().Trim();
                    }	
                    else if (xmlReader.Name == "MAC")
                    {
                        sMac = xmlReader.ReadString().Trim();
                    }	
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                {
                    break;
                }
            }
            IResVoIPConf result = null;
            // Both values must be non-empty after trimming. If either is missing or blank,
            // listeners receive a null result rather than a partial one, yet Parse still returns
            // true.
            if (!String.IsNullOrEmpty(sIP) && !String.IsNullOrEmpty(sMac))
            {
                result = new ResVoIPConf
                {
                    IP = sIP,
                    RawMAC = sMac
                };                
            }
            
            bRetVal = true;
            FireParseResult(this, new DataEventArgs<object>(result));
            
            return bRetVal;
        }
    }
}
