namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.QualaZo_II.Tools;

    /// <summary>
    /// Bazowa klasa do przyjmowania i wysyłania wiadomości po TCP/IP
    /// </summary>
    internal abstract class Base : IBase
    {
        /// <summary>
        /// Obiekt do parsowania odbieranych danych
        /// </summary>
        protected IParsingManager parsingManager = null;

        /// <summary>
        /// obiekt do wysyłania wiadomości
        /// </summary>
        private ICTIP2FrameWriter frameWriter = null;

        /// <summary>
        /// Blokuje życie parsera do momętu aż wszystkie struktury zostaną przetworzone.
        /// </summary>
        protected Blocker blocker = null;

        /// <summary>
        /// Tag podany w konstruktorze (nazwa obiektu, rodzic odpowiedzi).
        /// </summary>
        protected string objectName;

        /// <summary>
        /// Tag otwierający wiadomość.
        /// </summary>
        private string streamTagOpen;

        /// <summary>
        /// Tag zamykający wiadomość.
        /// </summary>
        private string streamTagClose;

        /// <summary>
        ///  Initializes a new instance of the Base class.
        /// </summary>
        /// <param name="pManager">Obiekt zarządzający parserami.</param>
        /// <param name="blocker">Obiekt blokobjący parser.</param>
        /// <param name="frameWriter">Obiekt do wysyłania wiadomości.</param>
        /// <param name="tag"> Tag do odwołań.</param>
        /// <exception cref="System.ArgumentNullException">Gdy nie podano managera parserów lub obiektu do wysyłania wiadomości.</exception>
        internal Base(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker, string tag)
        {
            // Both the parsing manager and the frame writer are required; a null blocker is
            // accepted here but Send dereferences it later.
            if (pManager != null && frameWriter != null)
            {
                parsingManager = pManager;
                this.frameWriter = frameWriter;
                this.blocker = blocker;
                objectName = tag;

                // With a null or empty tag the payload is sent unwrapped, because both wrapper
                // strings become empty. A tag of "SMS" gives "<SMS>" and "</SMS>".
                if (!string.IsNullOrEmpty(tag))
                {
                    this.streamTagClose = string.Format("</{0}>", tag);
                    this.streamTagOpen = string.Format("<{0}>", tag);
                }
                else
                {
                    this.streamTagClose = string.Empty;
                    this.streamTagOpen = string.Empty;
                }

                // AddParsers is a virtual call made from the base constructor, so derived-class
                // field initializers have run but derived constructor bodies have not.
                AddParsers();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Metoda wysyłania żądań.
        /// </summary>
        /// <param name="command">Parametr żądania.</param>
        public void Send(IParam command)
        {
            string strMessage = CreateXml(command);
            // An empty result means a null command, and in that case nothing is sent.
            if (!string.IsNullOrEmpty(strMessage))
            {
                StringBuilder message = new StringBuilder();
                message.Append(streamTagOpen);
                message.Append(strMessage);
                message.Append(streamTagClose);

                this.Send(message.ToString(), false, false);
            }
        }

        /// <summary>
        /// Zdarzenie wywoływane w momencie pojawienia się błędu.
        /// </summary>
        public virtual event EventHandler<DataEventArgs<Model.ModelApi.Communication.Error.IError>> OnError;

        /// <summary>
        /// Dodaje obiekty parsujące.
        /// </summary>
        protected abstract void AddParsers();

        /// <summary>
        /// Wysyła wiadomość zawartą w XML.
        /// </summary>
        /// <param name="sXML">treść XML.</param>
        /// <param name="waitForResponse">Opcjonalne oczekiwanie na odpowiedź.</param>
        /// <param name="sendXmlVersion">Czy należy wysłać z wiadomością tag z wersją XML.</param>
        protected void Send(string sXML, bool waitForResponse, bool sendXmlVersion)
        {
            if (this.frameWriter != null)
            {
                // Waits for the previous exchange to finish before this frame is sent, so only one
                // request is in flight at a time.
                blocker.Wait();
                blocker.ExecuteOnRun<string, bool>(frameWriter.SendFrame);
                // The handler is added again on every send and never removed, so each later
                // blocker error is reported once per earlier send.
                blocker.OnError += new EventHandler<DataEventArgs<Model.ModelApi.Communication.Error.IError>>(this.blocker_OnError);
                // The argument order must match SendFrame's parameters: the XML string first, then
                // the XML-version flag.
                blocker.Run(new object[] { sXML, sendXmlVersion }, waitForResponse);
            }
        }

        /// <summary>
        /// Zdarzenie wywoływane w momencie pojawienia się błędu.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argument.</param>
        protected void blocker_OnError(object sender, DataEventArgs<Model.ModelApi.Communication.Error.IError> e)
        {
            this.Error(e.Data);
        }

        /// <summary>
        /// Error report
        /// </summary>
        /// <param name="e">Raport błędu.</param>
        protected virtual void Error(Model.ModelApi.Communication.Error.IError e)
        {
            if (OnError != null)
            {
                // Base errors are wrapped again with a "Generic stream object" prefix, and the
                // original error object reaches listeners only as text.
                OnError(this, new DataEventArgs<Model.ModelApi.Communication.Error.IError>(new Model.Communication.Protocols.Ctip2.Error.Error("Generic stream object " + e.ToString())));
            }
        }

        /// <summary>
        /// Tworzy strukturę XML
        /// </summary>
        /// <param name="command">Struktura wejściowa.</param>
        /// <returns>Struktura wyjściowa.</returns> 
        /// <exception cref="System.Exception">Nie można wygenerować pliku XML</exception>
        private string CreateXml(IParam command)
        {
            string strInnerXml = string.Empty;

            try
            {
                if (command != null)
                {
                    // An empty prefix mapped to an empty namespace stops the serializer from
                    // writing the xsi and xsd namespace declarations.
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add(string.Empty, string.Empty);

                    StringBuilder builder = new StringBuilder();
                    XmlWriterSettings settings = new XmlWriterSettings()
                    {
                        NewLineChars = Environment.NewLine,
                        NewLineOnAttributes = true,
                        NewLineHandling = NewLineHandling.Replace,
                        Indent = true,
                        OmitXmlDeclaration = true,
                    };

                    XmlSerializer serializer = XmlSerializerCache.Create(command.GetType());
                    using (XmlWriter writer = XmlWriter.Create(builder, settings))
                    {
                        serializer.Serialize(writer, command, ns);
                        writer.Close();
                    }

                    // Reloading with PreserveWhitespace off and reading InnerXml drops the
                    // indentation added above, so the frame goes out on a single line.
                    XmlDocument xmlInner = new XmlDocument();
                    xmlInner.PreserveWhitespace = false;
                    xmlInner.LoadXml(builder.ToString());
                    strInnerXml = xmlInner.InnerXml.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any serialization or load failure is rethrown as a plain Exception carrying only
                // the message, which loses the original type and stack trace.
                throw new Exception("Base.CreateXml: " + ex.Message);
            }

            return strInnerXml;
        }

        /// <summary>
        /// Klasa statyczna do cache'owania XML Serializerów (maksymalnie o 1 na typ)
        /// </summary>
        public static class XmlSerializerCache
        {
            /// <summary>
            /// Cache
            /// </summary>
            private static readonly Dictionary<string, XmlSerializer> cache = new Dictionary<string, XmlSerializer>();

            /// <summary>
            /// Metoda statyczna użyta do uzyskania serializera dla danego typu
            /// </summary>
            /// <param name="type">Typ dla którego ma być utworzony serializer</param>
            /// <returns>Serializer</returns>
            public static XmlSerializer Create(Type type)
            {
                // The key is the type's full name, so two types with the same full name from
                // different assemblies would share one serializer.
                string key = string.Format(CultureInfo.InvariantCulture, "{0}", type);

                XmlSerializer serializer = null;
                // The lock covers both the lookup and the insert, so concurrent callers never
                // create two serializers for the same type.
                lock (cache)
                {
                    if (!cache.TryGetValue(key, out serializer))
                    {
                        // Serializers built with the Type-only constructor are cached by the
                        // framework itself, so the extra dictionary only avoids a repeat lookup.
                        var newSerializer = new XmlSerializer(type);
                        cache.Add(key, newSerializer);
                        serializer = newSerializer;
                    }
                }

                return serializer;
            }
        }
    }
}
