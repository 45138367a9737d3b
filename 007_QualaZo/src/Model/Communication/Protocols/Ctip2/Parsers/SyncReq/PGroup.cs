/*
 * Builds a RowGroup from the children of a Group element: GroupId, Name, Favourite, Private and
 * Department. Parse reads until the closing Group tag and fills whichever of these fields appear,
 * passing over any other child element. It then raises FireParseResult with the row.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq
{
    class PGroup : Parser
    {
        public PGroup(string sParentNode)
        {
            ParentNode = sParentNode;
            ParsesNode = "Group";
        }
        
        protected override bool Parse(XmlTextReader xmlReader)
        {
            var bRetVal = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            var rowGroup = new RowGroup();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "GroupId")
                    {
                        var sGroupId = xmlReader.ReadString().Trim();
                        // GroupId must fit in a uint. The text is trimmed first, so whitespace
                        // around the digits is tolerated.
                        rowGroup.GroupId = uint.Parse(sGroupId);
                        bRetVal=true;
                    }
                    else if (xmlReader.Name == "Name")
                    {
                        rowGroup.Name = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "Favourite")
                    {
                        var sFavorites = xmlReader.ReadString().Trim();
                        try
                        {
							// The flag arrives as an integer, and any non-zero value counts as
							// true: "0" gives false and "2" gives true. On ArgumentException the
							// field keeps its prior value and the text is written to the console.
							rowGroup.Favourite = Convert.ToBoolean(int.Parse(sFavorites));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", sFavorites);
                        }
                    }
                    else if (xmlReader.Name == "Private")
                    {
                        var sPrivate = xmlReader.ReadString().Trim();
                        try
                        {
							// Private follows the same integer-to-boolean rule as Favourite.
							rowGroup.Private = Convert.ToBoolean(int.Parse(sPrivate));
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the boolean (0,1) enumeration.", sPrivate);
                        }
                    }
                    else if (xmlReader.Name == "Department")
                    {
                        var sDepartmentId = xmlReader.ReadString().Trim();
                        // Department is parsed as a byte, so only values from 0 to 255 fit.
                        rowGroup.Department = byte.Parse(sDepartmentId);
                        bRetVal=true;
                    }
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                {
                    break;
                }
                
            }
            if (rowGroup != null)
            {
                // Whatever fields were read are reported, so a Group with no recognised children
                // still yields a RowGroup with default values.
                bRetVal = true;
                FireParseResult(this, new DataEventArgs<object>(rowGroup));
            }
            
            return bRetVal;
        }
    }
}
