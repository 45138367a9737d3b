namespace QualaZo.Model.Communication.Protocols.Ctip2.Parsers
{
    using System;
    using System.Xml;
    using QualaZo.QualaZo_II.Tools;

    /// <summary>
    /// Klasa bazowa dla wszystkich obiektów parsujących
    /// </summary>
    internal abstract class Parser : IParser
    {
        /// <summary>
        /// Wystąpi w momencie zmiany kodowania.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> EncodingChanged;

        /// <summary>
        /// Wystąpi w momencie zmiany wersji xml.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> XmlVersionChanged;

        /// <summary>
        /// Wystąpi w momencie swojej znajomości adresata danej.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> ParsingResult;

        /// <summary>
        /// Wystąpi w momencie żądania parsowania taga przez inny obiekt.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<string, string>> UseOtherParserForTag;

        /// <summary>
        /// Kodowanie.
        /// </summary>
        private string encoding = null;

        /// <summary>
        /// Nazwa taga obslużonego.
        /// </summary>
        private string parsesNode = null;

        /// <summary>
        /// Wersja XML.
        /// </summary>
        private string xmlVersion = null;

        /// <summary>
        /// Nazwa taga nadrzędnego.
        /// </summary>
        private string parentNode = null;

        /// <summary>
        /// Initializes a new instance of the Parser class.
        /// </summary>
        public Parser()
        {
            // Empty strings are ignored by the setters, so XmlVersion and Encoding stay null and
            // no change events fire here.
            this.XmlVersion = string.Empty;
            this.Encoding = string.Empty;
            this.ParentNode = null;
            this.ParsesNode = null;
        }

        /// <summary>
        /// Parsuje słowo.
        /// </summary>
        /// <param name="xmlReader">Moduł wyciągający z treści xmla.</param>
        /// <returns>Wynik parsowania.</returns>
        public bool Read(XmlTextReader xmlReader)
        {
            // The result is false when no reader is given; otherwise it is the value returned by Parse.
            bool result = false;
            if (xmlReader != null)
            {
                result = this.Parse(xmlReader);
            }

            return result;
        }

        /// <summary>
        /// Gets or sets Nazwa taga obslużonego.
        /// </summary>
        public string ParsesNode
        {
            get { return this.parsesNode; }
            protected set { this.parsesNode = value; }
        }

        /// <summary>
        /// Gets or sets Nazwa taga nadrzędnego.
        /// </summary>
        public string ParentNode
        {
            get { return this.parentNode; }
            protected set { this.parentNode = value; }
        }

        /// <summary>
        /// Gets or sets Kodowanie.
        /// </summary>
        /// <value>
        /// Kodowanie.
        /// </value>
        public string Encoding
        {
            get
            {
                return this.encoding;
            }

            private set
            {
                // Null or empty values are ignored, so an existing encoding cannot be cleared once
                // it has been set.
                if (value != null && value != string.Empty)
                {
                    // przypisujemy zmienną wewnętrzną
                    this.encoding = value;
                    // The event fires on every non-empty assignment, even when the value has not
                    // changed.
                    if (this.EncodingChanged != null)
                    {
                        this.EncodingChanged(this, new DataEventArgs<string>(encoding));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets Wersja XMLa.
        /// </summary>
        /// <value>
        /// Wersja XML..
        /// </value>
        public string XmlVersion
        {
            get
            {
                return this.xmlVersion;
            }

            private set
            {
                if (value != null && value != string.Empty)
                {
                    // przypisujemy zmienną wewnętrzną
                    this.xmlVersion = value;
                    if (this.XmlVersionChanged != null)
                    {
                        this.XmlVersionChanged(this, new DataEventArgs<string>(xmlVersion));
                    }
                }
            }
        }

        /// <summary>
        /// Parsuje znaki do struktury pochodnej od PBase
        /// </summary>
        /// <param name="xmlReader">Wyciąga znaki i zwraca tag.</param>
        /// <returns>Wynik.</returns>
        protected abstract bool Parse(XmlTextReader xmlReader);

        /// <summary>
        /// Metoda sprawdzająca czy to nasz obiekt i zwracająca strukturę BaseStr.
        /// </summary>
        /// <param name="xmlReader">Moduł wyciągający z treści tagi.</param>
        /// <returns>Struktura.</returns>
        protected bool ProcessXMLTag(XmlTextReader xmlReader)
        {
            bool result = false;

            // <xml>
            if (xmlReader.Name == "xml" || xmlReader.Name == "XML")
            {
                for (int i = 0; i < xmlReader.AttributeCount; i++)
                {
                    xmlReader.MoveToAttribute(i);
                    if (xmlReader.Name == "version")
                    {
                        // GetAttribute(i) reads the attribute by index, so it returns the same
                        // value as the current attribute under the reader.
                        this.XmlVersion = xmlReader.GetAttribute(i);
                    }
                    else
                        if (xmlReader.Name == "encoding")
                    {
                        this.Encoding = xmlReader.GetAttribute(i);
                        // Changes the code page used everywhere, since any parser that meets an
                        // xml declaration sets this shared setting.
                        ChangeCodePage.EncodingType = Encoding;
                    }
                }

                // This is true for any tag named xml or XML, even when it has neither attribute.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Odpala Zdarzenie ParsingResult.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Wynik parsowania.</param>
        protected void FireParseResult(object sender, DataEventArgs<object> e)
        {
            if (this.ParsingResult != null)
            {
                this.ParsingResult(sender, e);
            }
        }

        /// <summary>
        /// Oddania zdarzenia FireFindOtherParserForTag.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argument młócony.</param>
        protected void FireFindOtherParserForTag(object sender, DataEventMultiArgs<string, string> e)
        {
            if (this.UseOtherParserForTag != null)
            {
                this.UseOtherParserForTag(sender, e);
            }
        }
    }
}
