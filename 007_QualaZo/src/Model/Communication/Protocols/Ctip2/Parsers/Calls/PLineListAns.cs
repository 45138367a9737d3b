/*
 * Reads a LineList_ANS answer from an XML reader and collects each Line element into a LineList.
 * Once the closing LineList_ANS tag is reached, it raises the parse result with that list. The
 * constructor sets the node names the base Parser uses, and Parse relies on ParsesNode to know
 * where the message ends. Which attributes of a Line are used depends on how many it carries.
 */
using QualaZo.QualaZo_II.Tools;
using System.Xml;
using QualaZo.Model.CallsState;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls
{
    #region LineListAns
    class PLineListAns : Parser
    {
        public PLineListAns()
        {
            ParentNode = "Calls";
            // ParsesNode is also the end tag that Parse waits for before it reports any result.
            ParsesNode = "LineList_ANS";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            // Stays false when the reader is null or the input runs out before the closing
            // LineList_ANS tag, and no event is raised in either case.
            bool parsed = false;
            LineList data = new LineList();

            if (null != xmlReader)
            {
                xmlReader.WhitespaceHandling = WhitespaceHandling.None;
                bool endOfMessage = false;

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name)
                        {
                            case "Line":
                                // Line elements with fewer than two attributes add nothing to the
                                // list, but their text is still read past below.
                                if ((xmlReader.HasAttributes) && (xmlReader.AttributeCount >= 2))
                                {
                                    if (xmlReader.AttributeCount == 4) //bez talk now
                                    {
                                        string result = xmlReader.GetAttribute(0).Trim();
                                        // With four attributes the first one is also read as a
                                        // state. An unknown value is logged and leaves state null,
                                        // yet the line is still added with that null state.
                                        ELineParamState? state = null;

                                        try
                                        {
                                            // Matching ignores case, so any casing of a member
                                            // name is accepted.
                                            state = (ELineParamState)System.Enum.Parse(typeof(ELineParamState), result, true);
                                        }
                                        catch (System.ArgumentException)
                                        {
                                            System.Console.WriteLine("'{0}' is not a member of the ELineParamState enumeration.", result);
                                        }

                                        data.AddLine(xmlReader.GetAttribute(0).Trim(), xmlReader.GetAttribute(1).Trim(), xmlReader.GetAttribute(2).Trim(), state, false);
                                    }
                                    else if (xmlReader.AttributeCount == 3)//bez talk now
                                    {
                                        // Only the first two attributes are used here, and the
                                        // flag is true where the four-attribute case passes false.
                                        data.AddLine(xmlReader.GetAttribute(0).Trim(), xmlReader.GetAttribute(1).Trim(), true);
                                    }
                                    else//ctip v 2.7
                                    {
                                        // Lines with exactly two attributes, or with more than
                                        // four, end up here and are added the same way as three.
                                        data.AddLine(xmlReader.GetAttribute(0).Trim(), xmlReader.GetAttribute(1).Trim(), true);
                                    }
                                }
                                // Read past the line's text only once its attributes are taken,
                                // since ReadString leaves the reader on the end tag.
                                string value = xmlReader.ReadString().Trim();
                                break;
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (xmlReader.Name == ParsesNode)
                        {
                            endOfMessage = true;
                            // This break leaves the while loop rather than a switch, so any nodes
                            // after the closing tag are left unread.
                            break;
                        }
                    }
                }

                if (endOfMessage)
                {
                    // The whole list is delivered in one event, wrapped as an object.
                    FireParseResult(this, new DataEventArgs<object>(data));

                    parsed = true;
                }
            }

            return parsed;
        }
    }
    #endregion
}
