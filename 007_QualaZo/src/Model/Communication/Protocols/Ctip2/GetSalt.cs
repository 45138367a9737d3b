/*
 * Handles the salt request of the CTIP2 protocol. The command goes out through Send. Replies come
 * back through three parsers registered with the shared parsing manager. An answer parsed under
 * the "Log" node calls Break on the blocker and raises OnGetSaltREQAnswer with the command result.
 * A PResult result is passed on unchanged as OnSalt. Each event keeps its handler list with a
 * lock-free compare-and-swap loop, so subscribing from several threads never drops a handler.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.GetSalt;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.ModelApi.Communication.Error;
    using QualaZo.QualaZo_II.Tools;
    using System;
    using System.Threading;

    internal class GetSalt : Base, IGetSaltREQ, IBase
    {
        /// <summary>
        /// The base class receives "Log", which is the same node name the PAnswer parser below is
        /// built with.
        /// </summary>
        public GetSalt(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) : base(pManager, frameWriter, blocker, "Log")
        {
        }

        /// <summary>
        /// PGetSalt is registered without a handler here, so its ParsingResult reaches nothing in
        /// this class. The other two parsers get their handlers before they are added, so no result
        /// can arrive before a subscriber exists.
        /// </summary>
        protected override void AddParsers()
        {
            PGetSalt gsParser = new PGetSalt();
            this.parsingManager.AddParser(gsParser);
            
            PAnswer answerResultParser = new PAnswer("Log");
            answerResultParser.ParsingResult += new EventHandler<DataEventArgs<object>>(this.GetSaltAnswer_ParsingResult);
            this.parsingManager.AddParser(answerResultParser);
            var parser = new PResult();
            parser.ParsingResult += new EventHandler<DataEventArgs<object>>(this.GetTokenResult_ParsingResult);
            this.parsingManager.AddParser(parser);
        }

        /// <summary>
        /// Passes the PResult event args through untouched, payload included, so OnSalt subscribers
        /// must cast e.Data themselves. Nothing is raised when no one has subscribed.
        /// </summary>
        private void GetTokenResult_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (this.onSalt != null)
            {
                this.onSalt(this, e);
            }
        }

        /// <summary>
        /// Break runs before the type check. It is therefore called for every PAnswer result, even
        /// when the payload is not an ICmdResult or nobody listens.
        /// </summary>
        private void GetSaltAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            this.blocker.Break();
            // The "as" cast yields null for any other payload, and the answer event is then
            // skipped.
            ICmdResult data = e.Data as ICmdResult;
            if ((this.onGetSaltREQAnswer != null) && (data != null))
            {
                this.onGetSaltREQAnswer(this, new DataEventArgs<ICmdResult>(data));
            }
        }

        /// <summary>
        /// Only sends. The reply arrives later through the parser handlers, not as a return value.
        /// </summary>
        public void PerformCmd(IParam param)
        {
            this.Send(param);
        }

        /// <summary>
        /// These three fields back the custom events below. They are read directly when raising and
        /// start as null.
        /// </summary>
        private EventHandler<DataEventArgs<IError>> onError;

        private EventHandler<DataEventArgs<ICmdResult>> onGetSaltREQAnswer;

        private EventHandler<DataEventArgs<object>> onSalt;

        public override event EventHandler<DataEventArgs<IError>> OnError
        {
            add
            {
                // Take a snapshot, build the combined list from it, and store it only if the field
                // still equals the snapshot.
                EventHandler<DataEventArgs<IError>> current = this.onError;
                while (true)
                {
                    EventHandler<DataEventArgs<IError>> source = current;
                    EventHandler<DataEventArgs<IError>> handler = (EventHandler<DataEventArgs<IError>>) Delegate.Combine(source, value);
                    // CompareExchange returns the value it found. If another thread changed the
                    // field meanwhile, current holds that newer list and the loop retries with it.
                    // For example, two threads both see null and each tries to store its own
                    // handler. One write fails, and that thread then combines with the other's
                    // handler instead of overwriting it.
                    current = Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref this.onError, handler, source);
                    if (ReferenceEquals(current, source))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<DataEventArgs<IError>> current = this.onError;
                while (true)
                {
                    EventHandler<DataEventArgs<IError>> source = current;
                    // Delegate.Remove returns null once the last handler is gone. The field then
                    // goes back to null and the raise checks treat it as having no subscribers.
                    EventHandler<DataEventArgs<IError>> handler = (EventHandler<DataEventArgs<IError>>) Delegate.Remove(source, value);
                    current = Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref this.onError, handler, source);
                    if (ReferenceEquals(current, source))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same retry pattern as OnError, applied to onSalt.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> OnSalt
        {
            add
            {
                EventHandler<DataEventArgs<object>> current = this.onSalt;
                while (true)
                {
                    EventHandler<DataEventArgs<object>> source = current;
                    EventHandler<DataEventArgs<object>> handler = (EventHandler<DataEventArgs<object>>) Delegate.Combine(source, value);
                    current = Interlocked.CompareExchange<EventHandler<DataEventArgs<object>>>(ref this.onSalt, handler, source);
                    if (ReferenceEquals(current, source))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<DataEventArgs<object>> current = this.onSalt;
                while (true)
                {
                    EventHandler<DataEventArgs<object>> source = current;
                    EventHandler<DataEventArgs<object>> handler = (EventHandler<DataEventArgs<object>>) Delegate.Remove(source, value);
                    current = Interlocked.CompareExchange<EventHandler<DataEventArgs<object>>>(ref this.onSalt, handler, source);
                    if (ReferenceEquals(current, source))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same retry pattern, applied to onGetSaltREQAnswer.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnGetSaltREQAnswer
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> current = this.onGetSaltREQAnswer;
                while (true)
                {
                    EventHandler<DataEventArgs<ICmdResult>> source = current;
                    EventHandler<DataEventArgs<ICmdResult>> handler = (EventHandler<DataEventArgs<ICmdResult>>) Delegate.Combine(source, value);
                    current = Interlocked.CompareExchange<EventHandler<DataEventArgs<ICmdResult>>>(ref this.onGetSaltREQAnswer, handler, source);
                    if (ReferenceEquals(current, source))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> current = this.onGetSaltREQAnswer;
                while (true)
                {
                    EventHandler<DataEventArgs<ICmdResult>> source = current;
                    EventHandler<DataEventArgs<ICmdResult>> handler = (EventHandler<DataEventArgs<ICmdResult>>) Delegate.Remove(source, value);
                    current = Interlocked.CompareExchange<EventHandler<DataEventArgs<ICmdResult>>>(ref this.onGetSaltREQAnswer, handler, source);
                    if (ReferenceEquals(current, source))
                    {
                        return;
                    }
                }
            }
        }
    }
}
