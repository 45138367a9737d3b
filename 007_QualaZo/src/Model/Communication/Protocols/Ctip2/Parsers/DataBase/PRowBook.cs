/*
 * Parses a RowBook element into a RowBook holding Id, Number and Comment. The parent element name
 * comes from the caller. The parsed row is raised through FireParseResult only if an Id element
 * was seen.
 */
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.DataBase
{
    /// <summary>
    /// Class to parse 'RowBook' element, witch focuses the book.
    /// </summary>
    internal class PRowBook : Parser
    {
        /// <summary>
        /// Taking the parent name as an argument lets one parser class serve RowBook elements under
        /// different parents.
        /// </summary>
        public PRowBook(string sParentNode)
        {
            ParentNode = sParentNode;
            ParsesNode = "RowBook";                  
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool res = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            RowBook row = new RowBook();
            // The loop ends at the closing RowBook tag or at the end of input, and in both cases
            // the row built so far is checked below.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Id")
                    {
                        string txt = xmlReader.ReadString().Trim();
                        // Every Id element replaces the previous one, so when there are several,
                        // the last Id wins.
                        row.Id = new ProtocolObjectId(txt);
                        res = true;
                    }                                     
                    else if(xmlReader.Name == "Number")                                           
                    {
                        row.PhoneNumber = xmlReader.ReadString().Trim();                                          
                    }                    
                    else if(xmlReader.Name == "Comment")
                    {
                        row.Comment = xmlReader.ReadString().Trim();
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement &&  xmlReader.Name == ParsesNode)
                    break;
            }
           
            // A row with no Id element is dropped, and Parse returns false even if Number or
            // Comment were read.
            if (row.Id != null)
            {
                res = true;
                FireParseResult(this, new DataEventArgs<object>(row));
            }
            return res;
        }
    }
}
