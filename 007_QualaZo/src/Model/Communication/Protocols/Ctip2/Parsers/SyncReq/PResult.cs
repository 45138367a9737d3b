/*
 * Reads the Records_ANS element of a Sync reply from an XmlTextReader and hands each Row element
 * to a PRow sub-parser, whose result event adds the parsed Row to the records list. When the
 * closing Records_ANS tag is reached, it raises its parse result with a SyncReqResult wrapping
 * those rows, or with null data if no rows were collected.
 */
using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq
{
    class PResult : Parser
    {
        #region ctor
        public PResult()
        {
            ParentNode = "Sync";
            ParsesNode = "Records_ANS";
        }
        #endregion

        #region Methods
        System.Collections.Generic.List<Row> records = null;
        protected override bool Parse(XmlTextReader xmlReader)
        {
            // A new list is made on every call because the row handler adds to this shared field.
            records = new System.Collections.Generic.List<Row>();
            bool parseResult = false;
            bool syncReqParsed = false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            while (xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlReader.Name)
                        {
                            case "Row": ParseRowBook(xmlReader); break;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (xmlReader.Name == ParsesNode)
                        {
                            syncReqParsed = true;
                        }
                        break;
                }
                // Stops at the closing tag so that the reader is not moved past this element.
                if (syncReqParsed) break;
            }

            // If the input ends before the closing tag, neither branch runs, so false is returned
            // and no result is raised.
            if (records.Count > 0 && syncReqParsed)
            {
                SyncReqResult result = new SyncReqResult(records);
                parseResult = true;
                this.FireParseResult(this, new DataEventArgs<object>(result));
            }
            else if (syncReqParsed)
            {
                parseResult = true;
                this.FireParseResult(this, new DataEventArgs<object>(null));
            }
            return parseResult;
        }

        private void ParseRowBook(XmlTextReader xmlReader)
        {
            PRow pSub = new PRow("Row");
            // Each Row gets its own PRow, and the handler is attached before Read so that the
            // row's result reaches records.
            pSub.ParsingResult += new EventHandler<DataEventArgs<object>>(pSub_ParsingResult);
            pSub.Read(xmlReader);
        }

        void pSub_ParsingResult(object sender, DataEventArgs<object> e)
        {
            Row row = e.Data as Row;
            if (row != null) records.Add(row);
        }
        #endregion
    }
}
