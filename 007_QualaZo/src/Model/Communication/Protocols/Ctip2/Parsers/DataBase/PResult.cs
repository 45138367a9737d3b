/*
 * Parses a Result element under DB into a DBResult that pairs an integer index with a row book.
 * RowBook elements go to a PRowBook sub-parser on the same reader. That parser's callback stores
 * its row book in the shared parsed field, and Index text is collected directly. On the closing
 * Result tag, a full DBResult is fired if all parts are present, otherwise null.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.DataBase
{
    internal class PResult : Parser
    {
        /// <summary>
        /// Holds the row book last reported by the sub-parser; cleared at the start of each Parse
        /// and each RowBook.
        /// </summary>
        private IRowBook parsed = null;

        public PResult()
        {
            this.ParentNode = "DB";
            this.ParsesNode = "Result";
        }

        protected override bool Parse(XmlTextReader xmlReader)
        {
            bool result = false;

            string index = null;
            bool finished = false;
            this.parsed = null;

            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "RowBook")
                    {
                        this.ParseRowBook(xmlReader);
                    }
                    else if (xmlReader.Name == "Index")
                    {
                        index = xmlReader.ReadString().Trim();
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // finished becomes true only on the closing Result tag; if input ends first,
                    // nothing is fired and false is returned.
                    if (xmlReader.Name == this.ParsesNode)
                    {
                        finished = true;
                        break;
                    }
                }
            }

            // Example: a RowBook with a non-null Id plus Index " 3 " gives DBResult(3, rowbook); a
            // missing Index or Id fires null instead, still returning true.
            if ((this.parsed != null) && (this.parsed.Id != null) && (index != null) && finished)
            {
                // A non-numeric Index such as "abc" makes Convert.ToInt32 throw instead of
                // reaching the null branch.
                int iindex = Convert.ToInt32(index);
                DBResult res = new DBResult(iindex, this.parsed);

                result = true;
                this.FireParseResult(this, new DataEventArgs<object>(res));

            }
            else if (finished)
            {
                result = true;
                this.FireParseResult(this, new DataEventArgs<object>(null));
            }

            return result;
        }


        private void ParseRowBook(XmlTextReader xmlReader)
        {
            // Cleared so a RowBook whose sub-parse yields no row book cannot keep a previous one;
            // with several RowBooks, the last one wins.
            this.parsed = null;

            PRowBook sub = new PRowBook("Result");
            sub.ParsingResult += new EventHandler<DataEventArgs<object>>(this.pSub_ParsingResult);
            // The sub-parser reads from this same reader, so whatever it consumes is skipped by
            // the outer loop.
            sub.Read(xmlReader);
        }

        private void pSub_ParsingResult(object sender, DataEventArgs<object> e)
        {
            IRowBook rw = e.Data as IRowBook;
            if (rw != null)
            {
                this.parsed = rw;
            }

        }
    }
}
