/*
 * Sends a command parameter through the base Send path and turns the matching answer into a typed
 * event. AddParsers registers two parsers with parsingManager. When the answer parser reports, the
 * blocker is released, and OnChangeLangAnswer subscribers get the result if it is an ICmdResult.
 * Errors reaching the Error override are rewrapped with a text prefix and raised on OnError.
 */
using System;
using System.Linq.Expressions;

using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;

using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.ModelApi.Communication.Error;



namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class ChangeLang : Base, IChangeLang
    {
        private EventHandler<DataEventArgs<ICmdResult>> pOnChangeLangAnswer;
        private EventHandler<DataEventArgs<IError>> pOnError;

        /// <summary>
        /// The "Log" tag passed to the base matches the tag given to the PAnswer parser below.
        /// </summary>
        public ChangeLang(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Log")
        {
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnChangeLangAnswer
        {
            // Lock-free subscribe: combine from a snapshot and CompareExchange it in only if the
            // field still holds that snapshot; otherwise CompareExchange returns the newer value
            // and the loop retries, so concurrent subscriptions are not lost.
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = pOnChangeLangAnswer;
                EventHandler<DataEventArgs<ICmdResult>> statChangedHandler;
                do
                {
                    statChangedHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> newValue = (EventHandler<DataEventArgs<ICmdResult>>)System.Delegate.Combine(statChangedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref pOnChangeLangAnswer, newValue, statChangedHandler);
                } while (handler != statChangedHandler);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the field unchanged.
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = pOnChangeLangAnswer;
                EventHandler<DataEventArgs<ICmdResult>> statChangedHandler;
                do
                {
                    statChangedHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> newValue = (EventHandler<DataEventArgs<ICmdResult>>)System.Delegate.Remove(statChangedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref pOnChangeLangAnswer, newValue, statChangedHandler);
                } while (handler != statChangedHandler);
            }
        }

        public override event EventHandler<DataEventArgs<IError>> OnError
        {
            // Same compare-and-retry pattern as OnChangeLangAnswer, applied to pOnError.
            add
            {
                EventHandler<DataEventArgs<IError>> handler = pOnError;
                EventHandler<DataEventArgs<IError>> statChangedHandler;
                do
                {
                    statChangedHandler = handler;
                    EventHandler<DataEventArgs<IError>> newValue = (EventHandler<DataEventArgs<IError>>)System.Delegate.Combine(statChangedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref pOnError, newValue, statChangedHandler);
                } while (handler != statChangedHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<IError>> handler = pOnError;
                EventHandler<DataEventArgs<IError>> statChangedHandler;
                do
                {
                    statChangedHandler = handler;
                    EventHandler<DataEventArgs<IError>> newValue = (EventHandler<DataEventArgs<IError>>)System.Delegate.Remove(statChangedHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref pOnError, newValue, statChangedHandler);
                } while (handler != statChangedHandler);
            }
        }

        /// <summary>
        /// No local checks; the parameter goes straight to the base Send.
        /// </summary>
        public void PerformCmd(IParam param)
        {
            Send(param);
        }

        protected override void AddParsers()
        {
            PChangePass par_ChangeLang = new PChangePass();
            parsingManager.AddParser(par_ChangeLang);

            // Only this parser's results are wired to a handler; the other parser is registered
            // without one.
            PAnswer par_Answer = new PAnswer("Log");
            par_Answer.ParsingResult += new EventHandler<DataEventArgs<object>>(ChangeLangAnswer_ParsingResult);
            parsingManager.AddParser(par_Answer);
        }

        private void ChangeLangAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Released before the type check, so a result that is not an ICmdResult still
            // unblocks, just without raising the event.
            blocker.Break();

            ICmdResult ci = e.Data as ICmdResult;
            if (pOnChangeLangAnswer != null && ci != null)
            {
                pOnChangeLangAnswer(this, new DataEventArgs<ICmdResult>(ci));
            }
        }

        protected override void Error(IError e)
        {
            if (pOnError != null)
            {
                // The original error is flattened to a string with the prefix, so subscribers get
                // a new Error object rather than e itself.
                pOnError(this, new DataEventArgs<IError>(new Error.Error("Object ChangePass: " + e.ToString())));
            }
        }
    }
}
