/*
 * Handles the Stream part of the CTIP2 protocol, which runs from server to client. AskForVersion
 * and _AskForVersion send request frames through the base Send. AddParsers registers a PStream
 * parser whose result goes to DoOnVersionResult. That method releases the blocker, if one was
 * given, and then raises OnVersionReceived with the server's info parts. Errors passed to Error
 * are raised through OnError with an "Object Stream: " prefix. Both events keep their handlers in
 * private delegate fields, which the add and remove accessors update with a compare-and-swap retry
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// serwer->klient
    /// </summary>
    internal class Stream : Base, IStream
    {
        public static string ctip2Header = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        /// <summary>
        /// Request body that AskForVersion sends.
        /// </summary>
        public static string ctip2GetVersion = "<Stream><Get></Get></Stream>";
        public Stream(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager,frameWriter,blocker,"Stream")
        {

        }
        /// <summary>
        /// Pytanie o wersję protokołu CTI.
        /// </summary>
        public void AskForVersion()
        {
            // Differs from _AskForVersion in the request body and in the third argument passed to
            // Send.
            Send(ctip2GetVersion, true, true);
        }

        public void _AskForVersion()
        {
            // Uses a GetProtocol element where AskForVersion uses Get.
            String cmd = "<Stream><GetProtocol></GetProtocol></Stream>";
            Send(cmd, true, false);
        }

        /// <summary>
        /// Backing delegate for OnVersionReceived; the accessors below change it only through
        /// Interlocked.CompareExchange.
        /// </summary>
        private EventHandler<DataEventArgs<List<IServerInfoPart>>> OnVersionReceivedHandler;
        /// <summary>
        /// Zdarzenie wywoływane, gdy otrzymany zostanie numer wersji protokołu CTI.
        /// </summary>
        public event EventHandler<DataEventArgs<List<IServerInfoPart>>> OnVersionReceived
        {
            add
            {
                EventHandler<DataEventArgs<List<IServerInfoPart>>> current = OnVersionReceivedHandler;
                EventHandler<DataEventArgs<List<IServerInfoPart>>> tmp;
                // The new delegate is published only if the field still holds the snapshot it was
                // built from; otherwise the loop retries with the value CompareExchange returned.
                // If two threads subscribe at once, the loser rebuilds from the winner's delegate,
                // so neither handler is lost.
                do
                {
                    tmp = current;
                    EventHandler<DataEventArgs<List<IServerInfoPart>>> combined = (EventHandler<DataEventArgs<List<IServerInfoPart>>>)System.Delegate.Combine(tmp, value);
                    current = Interlocked.CompareExchange(ref OnVersionReceivedHandler, combined, tmp);
                }
                while (current != tmp);
            }
            remove
            {
                EventHandler<DataEventArgs<List<IServerInfoPart>>> current = OnVersionReceivedHandler;
                EventHandler<DataEventArgs<List<IServerInfoPart>>> tmp;
                do
                {
                    tmp = current;
                    // Same retry pattern; Delegate.Remove leaves the list unchanged when the
                    // handler was never added.
                    EventHandler<DataEventArgs<List<IServerInfoPart>>> rm = (EventHandler<DataEventArgs<List<IServerInfoPart>>>)System.Delegate.Remove(tmp, value);
                    current = Interlocked.CompareExchange(ref OnVersionReceivedHandler, rm, tmp);
                }
                while (current != tmp);
            }
        }

        /// <summary>
        /// Backing delegate for OnError, updated with the same compare-and-swap scheme.
        /// </summary>
        private EventHandler<DataEventArgs<IError>> OnErrorHandler;


        public override event EventHandler<DataEventArgs<IError>> OnError
        {
            add
            {
                EventHandler<DataEventArgs<IError>> current = OnErrorHandler;
                EventHandler<DataEventArgs<IError>> temp;
                do
                {
                    temp = current;
                    EventHandler<DataEventArgs<IError>> combined = (EventHandler<DataEventArgs<IError>>)System.Delegate.Combine(temp, value);
                    current = Interlocked.CompareExchange(ref OnErrorHandler, combined, temp);
                }
                while (current != temp);
            }
            remove
            {
                EventHandler<DataEventArgs<IError>> current = OnErrorHandler;
                EventHandler<DataEventArgs<IError>> temp;
                do
                {
                    temp = current;
                    EventHandler<DataEventArgs<IError>> rm = (EventHandler<DataEventArgs<IError>>)System.Delegate.Remove(temp, value);
                    current = Interlocked.CompareExchange(ref OnErrorHandler, rm, temp);
                }
                while (current != temp);
            }
        }

        protected override void AddParsers()
        {
            // Get version result parsers 
            PStream pVersion = new PStream();
            // Subscribing before the parser is handed to the parsing manager means no version
            // result can arrive without this handler in place.
            pVersion.ParsingResult += new EventHandler<DataEventArgs<object>>(this.DoOnVersionResult);

            parsingManager.AddParser(pVersion);
        }

        private void DoOnVersionResult(object sender, DataEventArgs<object> e)
        {
            List<IServerInfoPart> list = e.Data as List<IServerInfoPart>;
            // The blocker is released before handlers run, so a caller waiting on it resumes as
            // soon as the version arrives.
            if (blocker != null)
            {
                this.blocker.Break();
            }
            // Expects the version part at index 0 and the server info at index 1; the as casts
            // give null for parts of other types.
            IVersionCTIP2 vers = list[0] as IVersionCTIP2;
            IServerInfo info = list[1] as IServerInfo;
            if (this.OnVersionReceivedHandler != null)
            {
                this.OnVersionReceivedHandler(this, new DataEventArgs<List<IServerInfoPart>>(list));
            }
        }


        protected override void Error(IError e)
        {
            if (OnErrorHandler != null)
            {
                // Handlers receive a new Error built from the original error's ToString text, with
                // "Object Stream: " prefixed, and not the original object.
                OnErrorHandler(this, new DataEventArgs<IError>(new Error.Error("Object Stream: " + e.ToString())));
            }
        }
    }
}
