/*
 * Parses a TermType_ANS element under a caller-chosen parent. It converts the TerminalType text
 * into a ResTermType through the ETerminalType enum names. On leaving the loop it always fires the
 * result, null if no TerminalType was seen.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log
{
    internal class PResTermType : Parser
    {
        /// <summary>
        /// The parent node comes from the caller, so one parser class can serve under different
        /// parents.
        /// </summary>
        public PResTermType(string sParentNode)
        {
            this.ParentNode = sParentNode;
            this.ParsesNode = "TermType_ANS";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false; 
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            IResTermType termType = null;

            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "TerminalType")
                    {
                        // If several TerminalType elements appear, the last one wins.
                        termType = this.GetTermType(xmlReader.ReadString().Trim());
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (xmlReader.Name == this.ParsesNode)
                    {
                        break;
                    }
                }
            }

            // There is no closing-tag check, so the result is fired and true returned even if
            // input ends before TermType_ANS closes.
            result = true;
            FireParseResult(this, new DataEventArgs<object>(termType));

            return result;
        }

        private IResTermType GetTermType(string p)
        {
            Ctip2.Log.ResTermType rTermType = new Model.Communication.Protocols.Ctip2.Log.ResTermType();
            try
            {
                // Enum.Parse here is case-sensitive; a numeric string is also accepted.
                rTermType.Terminal = (ETerminalType?)Enum.Parse(typeof(ETerminalType), p);
            }
            catch
            {
                // Any parse failure is rethrown as a plain Exception carrying the raw text,
                // without the original exception.
                string msg = String.Format("TermType enum parse error ({0})!!!", p);
                throw new Exception(msg);
            }
            return rTermType;
        }
    }
}
