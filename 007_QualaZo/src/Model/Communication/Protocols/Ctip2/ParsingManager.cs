/*
 * Routes each XML frame from the frame reader to registered parsers. A frame is first read in full
 * by the validation parser. If the frame is well formed, the parser registered for its main tag
 * with no parent reads a fresh copy of it. While reading, a parser can ask by event for another
 * parser by parent and tag, and that parser is handed the same shared reader. Encoding and XML
 * version reported by subscribed parsers are stored here and re-raised to the manager's listeners.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class ParsingManager : IParsingManager
    {
        #region events
        public event EventHandler<DataEventArgs<string>> EncodingChanged;
        public event EventHandler<DataEventArgs<string>> XmlVersionChanged;
        #endregion

        private List<IParser> lParsers = null;
        private IValidationParser validationParser = null;
        /// <summary>
        /// Holds the reader of the current top-level parse so DoOnUseOtherParserForTag can give
        /// nested parsers the same position.
        /// </summary>
        private XmlTextReader xmlReader = null;
        private ICTIP2FrameReader frameFeader = null;

        private string encoding = null;
        private string xmlVersion = null;

        /// <summary>
        /// Subscribes at once, so frames reach Process from construction on; a null reader throws
        /// ArgumentNullException.
        /// </summary>
        public ParsingManager(ICTIP2FrameReader fReader)
        {
            if (fReader != null)
            {
                lParsers = new List<IParser>();

                frameFeader = fReader;
                frameFeader.OnXMLReceived += DoOnXMLReceived;
            }
            else
                throw new ArgumentNullException();
        }


        public IValidationParser ValidationParser
        {
            get
            {
                return validationParser;
            }
            // Each assignment also subscribes the assigned parser's encoding and version events.
            set
            {
                validationParser = value;
                validationParser.EncodingChanged += DoOnEncodingChanged;
                validationParser.XmlVersionChanged += DoOnXmlVersionChanged;
            }
        }

        /// <summary>
        /// Order matters: FindBestParser takes the first match, so an earlier parser shadows a
        /// later one with the same tag and parent.
        /// </summary>
        public void AddParser(IParser parser)
        {
            lParsers.Add(parser);
            parser.UseOtherParserForTag += DoOnUseOtherParserForTag;
            parser.EncodingChanged += DoOnEncodingChanged;
            parser.XmlVersionChanged += DoOnXmlVersionChanged;
        }


		public void RemoveParser(IParser parser)
		{
			lParsers.Remove(parser);
		}


        public string Encoding
        {
            get { return encoding; }
            // Null is ignored and keeps the previous value; any non-null value raises the event,
            // even when unchanged.
            private set
            {
                if (value != null)
                {
                    encoding = value;
                    if (EncodingChanged != null)
                        EncodingChanged(this, new DataEventArgs<string>(encoding));
                }
            }
        }

        public string XmlVersion
        {
            get { return xmlVersion; }
            private set
            {
                if (value != null)
                {
                    xmlVersion = value;
                    if (XmlVersionChanged != null)
                        XmlVersionChanged(this, new DataEventArgs<string>(xmlVersion));
                }
            }
        }


        /// <summary>
        /// Parsing exceptions are logged as FATAL and swallowed, so they never propagate into the
        /// frame reader's event raising.
        /// </summary>
        private void DoOnXMLReceived(object sender, DataEventMultiArgs<short, string> e)
        {            
            try    
            {
                Process(e.Data2);
            }
            catch (Exception ex)
            {
                string message = string.Format("Parsing xml {0}", ex.ToString());
                CLogger.WriteLog(ELogLevel.FATAL, message);
            }
        }

        
        private void Process(string xml)
        {
            if (ValidationParser != null)
            {
                // The validation pass consumes this reader, so the chosen parser gets a second
                // reader over the same string; XmlResolver = null stops both from fetching
                // external DTDs or entities.
                using (System.IO.StringReader sr = new System.IO.StringReader(xml))
                using (XmlTextReader textReader = new XmlTextReader(sr))
                {
                    textReader.XmlResolver = null;
                    ValidationParser.Read(textReader);
                    if (ValidationParser.IsValidXML)
                    {
                        IParser parser = null;
                        // A null parent marks a top-level parser; with no match for the main tag
                        // the frame is dropped without a log entry.
                        parser = FindBestParser(null, ValidationParser.GetMainTag());

                        if (parser != null)
                        {
                            using (System.IO.StringReader sr2 = new System.IO.StringReader(xml))
                            using (xmlReader = new XmlTextReader(sr2))
                            {
                                xmlReader.XmlResolver = null;
                                parser.Read(xmlReader);
                            }
                        }
                    }
                    else
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, string.Format("XML is't well formed: {0}", xml));
                    }
                }
            }
            else
                CLogger.WriteLog(ELogLevel.ERROR, string.Format("ValidationParser not set: {0}", xml));
        }


        /// <summary>
        /// Compares node and parent by string equality, where null equals null; with two parsers
        /// for (null, "A"), only the one added first is returned.
        /// </summary>
        private IParser FindBestParser(string parent, string sNode)
        {
            IParser ret = null;
            foreach (IParser par in lParsers)
            {
                if (par.ParsesNode == sNode && par.ParentNode == parent)
                {
                    ret = par;
                    break;
                }
            }

            return ret;
        }


        void DoOnXmlVersionChanged(object sender, DataEventArgs<string> e)
        {
            XmlVersion = e.Data;
        }

        void DoOnEncodingChanged(object sender, DataEventArgs<string> e)
        {
            Encoding = e.Data;
        }


        /// <summary>
        /// Runs while a parser is still inside xmlReader, so the found parser continues from the
        /// current node; with no match the request is ignored.
        /// </summary>
        void DoOnUseOtherParserForTag(object sender, DataEventMultiArgs<string, string> e)
        {
            // e.g. given parent -> <tag></tag>, find best parser and parse further
            IParser p = FindBestParser(e.Data1, e.Data2);
            if (p != null)
                p.Read(xmlReader);
        }


    }
}
