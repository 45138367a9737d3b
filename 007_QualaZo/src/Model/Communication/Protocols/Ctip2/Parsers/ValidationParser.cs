using System;
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    /// <summary>
    /// This class implements the basic server parser and is a base class for all other parsers.
    /// It does the following things:
    /// 1. It checks to see whether the string can be parsed as an XML message;
    /// 2. It checks to see whether the first element of the XML is closed by a matching end tag;
    /// 3. It checks with the help of the overridden (in child classes) Read method the inner structure
    /// of the XML that was passed to it.
    /// <see cref="IParser"/>.
    /// </summary>
    class ValidationParser : IValidationParser
    {
        #region variables
        private string sMainTag = null;
        private string encoding = null;
        private string xmlVersion = null;

        #endregion

        #region constructors

        /// <summary>
        /// The standard constructor of the parser.
        /// </summary>
        public ValidationParser()
        {
            // The setters ignore empty strings, so Encoding and XmlVersion stay null until a
            // declaration supplies a value.
            IsValidXML = false;
            XmlVersion = "";
            Encoding = "";
            ParentNode = null;
        }

        #endregion

        #region events
        public event EventHandler<DataEventArgs<string>> EncodingChanged = null;
        public event EventHandler<DataEventArgs<string>> XmlVersionChanged = null;
        /// <summary>
        /// This event is fired when the XML parser has come up with a result.
        /// The result is the first level of the XML document that was just processed. 
        /// It could be used in the parsers that are extending this class to see whether a result was returned
        /// and react accordingly.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> ParsingResult = null;
        public event EventHandler<DataEventMultiArgs<string, string>> UseOtherParserForTag = null;

        #endregion

        #region methods

        /// <summary>
        /// This method starts the validation of the XML.
        /// </summary>
        /// <param name="xmlReader">the XmlTextReader that will be used. It should be the same reader
        ///  that was used in all preceeding validations and base on the same node. If the node is changed
        /// incorrect results are possible.</param>
        /// <returns>always false; the outcome is reported through IsValidXML and the ParsingResult event</returns>
        public virtual bool Read(XmlTextReader xmlReader)
        {
            bool validated = false; //assuming false.

            if (xmlReader != null)
            {
                Parse(xmlReader);
            }

            return validated;
        }

        #endregion
        #region properties
        public string ParentNode { get; protected set; }
        public bool IsValidXML { get; protected set; }
        public string ParsesNode { get; private set; }

        public string Encoding
        {
            private set
            {
                // A null or empty value keeps the previous encoding, and the event fires only when
                // a real value is stored.
                if (value != null && value != string.Empty)
                {
                    encoding = value;
                    if (EncodingChanged != null)
                    {
                        EncodingChanged(this, new DataEventArgs<string>(encoding));
                    }
                }
            }

            get
            {
                return encoding;
            }
        }

        public string XmlVersion
        {
            private set
            {
                // A null or empty value keeps the previous version, and the event fires only when
                // a real value is stored.
                if (value != null && value != string.Empty)
                {
                    xmlVersion = value;
                    if (XmlVersionChanged != null)
                    {
                        XmlVersionChanged(this, new DataEventArgs<string>(xmlVersion));
                    }
                }
            }

            get
            {
                return xmlVersion;
            }
        }
        #endregion
        protected bool ProcessXMLTag(XmlTextReader xmlReader)
        {
            bool isFineXmlTag = false;

            // The declaration name is matched in lower or upper case.
            if (xmlReader.Name == "xml" || xmlReader.Name == "XML")
            {
                for (int i = 0; i < xmlReader.AttributeCount; i++)
                {
                    // Moving onto the attribute makes xmlReader.Name the attribute's name.
                    // GetAttribute(i) then reads its value by the same index.
                    xmlReader.MoveToAttribute(i);
                    if (xmlReader.Name == "version")
                    {
                        XmlVersion = xmlReader.GetAttribute(i);
                    }
                    else if (xmlReader.Name == "encoding")
                    {
                        Encoding = xmlReader.GetAttribute(i);
                    }
                }
                isFineXmlTag = true;
            }

            return isFineXmlTag;
        }

        private void Parse(XmlTextReader xmlReader)
        {
            //Don't need Whitespace information.
            xmlReader.WhitespaceHandling = WhitespaceHandling.None;

            //Needed for control.
            string startElement = null;
            string endTag = null;
            IsValidXML = false;
            sMainTag = null;

            try
            {
                while (xmlReader.Read())
                {
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.XmlDeclaration:
                            ProcessXMLTag(xmlReader);
                            break;
                        case XmlNodeType.Element:
                            // Only the first element, the root, is recorded. Nested elements are
                            // ignored.
                            if (startElement == null)
                            {
                                startElement = xmlReader.Name;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            endTag = xmlReader.Name;
                            break;
                    }
                }
                // endTag holds only the last end tag read, so this passes only when the root's
                // closing tag comes last, as in "<a><b></b></a>". An empty document leaves both
                // values null and fails here. A self-closing root such as "<a/>" produces no
                // EndElement and fails as well.
                if (endTag != null && endTag.Equals(startElement))
                {
                    IsValidXML = true;

                    // GetMainTag returns null until a document has passed this check.
                    sMainTag = startElement;

                    // The event fires only on a valid document, and its payload is the root tag
                    // name.
                    FireParseResult(this, new DataEventArgs<object>(startElement));
                }
            }
            catch (XmlException)
            {
                // Any malformed content, even after the root has been read, lands here. In that
                // case no ParsingResult is fired, but a version or encoding already taken from the
                // declaration stays set.
                IsValidXML = false;
                return;
            }
        }

        #region ActionMethods
        protected void FireParseResult(object sender, DataEventArgs<object> e)
        {
            if (ParsingResult != null)
            {
                ParsingResult(sender, e);
            }
        }

        protected void FireFindOtherParserForTag(object sender, DataEventMultiArgs<string, string> e)
        {
            if (this.UseOtherParserForTag != null)
            {
                UseOtherParserForTag(sender, e);
            }
        }

        #endregion

        public string GetMainTag()
        {
            return sMainTag;
        }

    }
}
