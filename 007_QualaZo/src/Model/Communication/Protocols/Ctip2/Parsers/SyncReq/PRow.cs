/*
 * Builds a Row from a Row element. RowType, Marker and SyncType are read directly, while Contact,
 * Group and HistoryCall children are delegated to PContact, PGroup and PHistory. Each nested
 * parser receives the same reader, so its reads advance this loop. It hands its result back
 * through ParsingResult to a handler here, which stores the result on the Row being built. The
 * finished Row is raised through FireParseResult once the closing Row tag is reached.
 */
using System;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq
{
    class PRow: Parser
    {
        /// <summary>
        /// The Row under construction, shared between Parse and the ParsingResult handlers that
        /// write into it. Parse assigns a fresh Row before reading, so each call starts from an
        /// empty row.
        /// </summary>
        private Row _rowB;
        public PRow(string sParentNode)
        {
            ParentNode = sParentNode;
            ParsesNode = "Row";
            _rowB = null;
        }
        
        protected override bool Parse(XmlTextReader xmlReader)
        {
            var bRetVal=false;
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;
            _rowB = new Row();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "RowType")
                    {
                        var sTypeOfRow = xmlReader.ReadString().Trim();
                        try
                        {
                            // Names match regardless of case. An unknown or empty value throws
                            // ArgumentException, which is logged and leaves RowType at its
                            // default, yet bRetVal is still set.
                            _rowB.RowType = (ETypeOfRow)Enum.Parse(typeof(ETypeOfRow), sTypeOfRow, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the TypeOfRow enumeration.", sTypeOfRow);
                        }
                        
                        bRetVal = true;
                    }
                    else if (xmlReader.Name == "Marker")
                    {
                        _rowB.Marker = xmlReader.ReadString().Trim();
                    }
                    else if (xmlReader.Name == "SyncType") //Para indicar si se eliminan elementos o solo se sincronizan las entries existentes
                    {
                        var sSyncType = xmlReader.ReadString().Trim();
                        try
                        {
                            // SyncType uses the same case-insensitive parse, and a bad value only
                            // logs and leaves the field unset.
                            _rowB.SyncType = (ETypeOfSync)Enum.Parse(typeof(ETypeOfSync), sSyncType, true);
                        }
                        catch (ArgumentException)
                        {
                            Console.WriteLine("'{0}' is not a member of the ETypeOfSync enumeration.", sSyncType);
                        }
                    }
                    else if (xmlReader.Name == "Contact")
                    {
                        // A new parser and subscription are created for each Contact element, so
                        // if several appear, the last one reported overwrites the earlier ones on
                        // the Row.
                        var pContact = new PContact("Contact");
                        pContact.ParsingResult += pContact_ParsingResult;
                        pContact.Read(xmlReader);
                    }
                    else if (xmlReader.Name == "Group")
                    {
                        var pGroup = new PGroup("Group");
                        pGroup.ParsingResult += pGroup_ParsingResult;
                        pGroup.Read(xmlReader);
                    }
                    else if (xmlReader.Name == "HistoryCall")
                    {
                        var pHistory = new PHistory("HistoryCall");
                        pHistory.ParsingResult += pHistory_ParsingResult;
                        pHistory.Read(xmlReader);
                    }
                }
                else if ((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == ParsesNode))
                {
                    break;
                }
            }
            if (_rowB != null)
            {
                bRetVal = true;
                FireParseResult(this, new DataEventArgs<object>(_rowB));
            }
            
            return bRetVal;
        }

        /// <summary>
        /// Results that are not a RowHistoryCall, including null, are ignored, so the Row keeps any
        /// earlier value.
        /// </summary>
        private void pHistory_ParsingResult(object sender, DataEventArgs<object> e)
        {
            var rowHistory = (e.Data as RowHistoryCall);
            if (rowHistory != null)
            {
                _rowB.HistoryCall = rowHistory;
            }
        }

        private void pGroup_ParsingResult(object sender, DataEventArgs<object> e)
        {
            var rowGroup = (e.Data as RowGroup);
            if (rowGroup!=null)
            {
                _rowB.Group = rowGroup;
            }
        }
        private void pContact_ParsingResult(object sender, DataEventArgs<object> e)
        {
            var rowContact = (e.Data as RowContact);
            if (rowContact!=null)
            {
                _rowB.Contact = rowContact;
            }
        }
    }
}
