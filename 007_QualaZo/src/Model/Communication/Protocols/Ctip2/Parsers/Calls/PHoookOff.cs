/*
 * Turns a HookOff_EV event under Calls into an EHookOff value and reports it through
 * FireParseResult.
 */
using System;
using System.Xml;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    class PHoookOff : Parser
    {
        public PHoookOff()
        {
            this.ParentNode = "Calls";
            this.ParsesNode = "HookOff_EV";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;
            // Stays null when no State element arrives, and the reported event then carries null.
            EHookOff? hookoff= null;

            if (xmlReader != null)
            {
                xmlReader.WhitespaceHandling = WhitespaceHandling.None;
                bool bParsedNode = false;
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // ReadString moves past the element's text, so the switch sees the node
                        // the reader stopped on, which for a text-only element has the same name.
                        string value = xmlReader.ReadString().Trim();
                        switch (xmlReader.Name)
                        {
                            case "State":
                                // Text is upper-cased first, so any letter case matching a member
                                // name parses; an unmatched value makes Enum.Parse throw.
                                hookoff = (EHookOff)Enum.Parse(typeof(EHookOff), value.ToUpper());
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (xmlReader.Name == this.ParsesNode)
                        {
                            bParsedNode = true;
                            break;
                        }
                    }
                }
                // If the input ends before the closing HookOff_EV tag, nothing is reported and
                // Parse returns false.
                if (bParsedNode)
                {
                    FireParseResult(this, new DataEventArgs<object>(hookoff));
                    result = true;
                }
            }
            return result;
        }
    }
}
