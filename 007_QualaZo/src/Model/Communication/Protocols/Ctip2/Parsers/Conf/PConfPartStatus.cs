/*
 * Reads one Member element into a ConferencePart by walking its child elements up to the matching
 * end tag. The part is published through FireParseResult only if it has an MId.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Conf
{
    using System;
    using System.Xml;
	using QualaZo.QualaZo_II.Tools;
	using QualaZo.Model.ModelApi.Communication.Ctip2;

	class PConfPartStatus : Parser
	{
		public PConfPartStatus(string sParentNode)
		{
			ParentNode = sParentNode;
			// ParentNode comes from the caller, but this parser always handles Member elements.
			ParsesNode = "Member";
		}

		protected override bool Parse(XmlTextReader xmlReader)
		{
			bool Result = false;
			ConferencePart Part = null;
			// If the reader is not on a Member element, the method returns false without moving
			// the reader.
			if (xmlReader.Name == ParsesNode)
			{
				Part = new ConferencePart();
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						// ReadString consumes the text, so the switch reads the name of the
						// closing tag, which matches the child's name.
						string sData = xmlReader.ReadString().Trim();
                        switch (xmlReader.Name)
                        {
                            case "MId":
                                Part.MId = new ConferencePartId(sData);
                                break;

                            case "Number":
                                Part.Number = sData;
                                Result = true;
                                break;

                            case "Comment":
                                Part.Comment = sData;
                                break;

                            case "State":
                                // IsDefined guards Enum.Parse, so text that is not an exact member
                                // name leaves State unset instead of throwing.
                                if (Enum.IsDefined(typeof(EPartState), sData))
                                {
                                    Part.State = (EPartState)Enum.Parse(typeof(EPartState), sData);
                                }
                                break;

                            case "Acustic":
                                if (Enum.IsDefined(typeof(ECPAcoustic), sData))
                                {
                                    Part.Acustic = (ECPAcoustic)Enum.Parse(typeof(ECPAcoustic), sData);
                                }
                                break;

                            // The presence of a Delete element alone marks the part; its text is
                            // ignored.
                            case "Delete":
                                Part.PDelete = true;
                                break;
                        }
					}
					else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
					{
						break;
					}
				}
				// Part is never null here. A Member with a Number but no MId is not published, yet
				// Result is already true.
				if (Part != null && Part.MId != null)
				{
					FireParseResult(this, new DataEventArgs<object>(Part));
					Result = true;
				}
			}
			return Result;
		}
	}
}
