/*
 * Builds CTIP2 XML commands for the Status protocol object and turns parsed replies into typed
 * events. Register and Release wrap an id in elements named after objectName and hand the text to
 * the base Send. The two Register overloads share the bRegisterResult flag with
 * DoOnRegisterResult. Register clears the flag, sends, and returns it. The answer handler sets the
 * flag on a positive result and only then calls blocker.Break. AddParsers hooks the parsers to
 * private handlers, which cast the parsed data and raise OnRegisterAnswer, OnSubscriberState or
 * OnIdDeleted only when the cast succeeds and a subscriber exists.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Status;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Text;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Protocol object Status.
    /// </summary>
    class Status : Base, IStatus
    {
        /// <summary>
        /// "Status" becomes objectName, which is the root element of every command built below.
        /// </summary>
        public Status(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Status")
        {
        }
        
        #region IStatus Members
        public override event EventHandler<DataEventArgs<IError>> OnError;
        public event EventHandler<DataEventArgs<ICmdResult>> OnRegisterAnswer;
        public event EventHandler<DataEventArgs<IProtocolObjectId>> OnIdDeleted;
        public event EventHandler<DataEventArgs<ISubscriber>> OnSubscriberState;

        /// <summary>
        /// Written by DoOnRegisterResult and read back by Register, so it only reflects the most
        /// recent answer.
        /// </summary>
        private bool bRegisterResult = false;

        public bool Register(IProtocolObjectId id)
        {
            // Reset first so that a positive answer to an earlier registration cannot leak into
            // this call's result.
            bRegisterResult = false;
            // For example, id.Id = 5 gives "<Status><Register><Id>5</Id></Register></Status>".
            string registerCommand = "<" + objectName + "><Register><Id>" + id.Id + "</Id></Register>" + "</" + objectName + ">";
            Send(registerCommand, true, false);
            return bRegisterResult;
        }

        public bool Register(IProtocolObjectId id, ERegisterParams param)
        {
            bRegisterResult = false;
            StringBuilder regParams = new StringBuilder();

            // Each flag is tested on its own, so combined values append several elements in the
            // fixed order Dnd, Fwd, Lock. For example, Dnd|Lock yields Dnd, then Lock, then Lamp.
            if ((param & ERegisterParams.Dnd) == ERegisterParams.Dnd)
            {
                regParams.Append("<RegParam>Dnd</RegParam>");
            }
            if ((param & ERegisterParams.Fwd) == ERegisterParams.Fwd)
            {
                regParams.Append("<RegParam>Fwd</RegParam>");
            }
            if ((param & ERegisterParams.Lock) == ERegisterParams.Lock)
            {
                regParams.Append("<RegParam>Lock</RegParam>");
            }
            //Pole wyjściowe (diodka) jest zawsze uwzględniane
            {
                regParams.Append("<RegParam>Lamp</RegParam>");
            }
            string registerCommand = "<" + objectName + "><Register><Id>" + id.Id + "</Id>" + regParams.ToString() + "</Register>" + "</" + objectName + ">";
            Send(registerCommand, true, false);
            return bRegisterResult;
        }

        public void Release(IProtocolObjectId id)
        {
            // Release returns nothing, and it neither resets nor reads the registration flag.
            string unregisterCommand = "<" + objectName + "><Release><Id>"+id.Id+"</Id></Release></"+objectName+">";
            Send(unregisterCommand, false, false);
        }
        #endregion

        #region Base Members
        /// <summary>
        /// Passes a prepared parameter object straight to the base Send overload, without building
        /// any text here.
        /// </summary>
        public void PerformCmd(IParam param )
        {
            Send(param);
        }

        #endregion

        #region Base Protected Members

        protected override void AddParsers()
        {
            //PStatus
            Parsers.Status.Status pStatus = new Parsers.Status.Status();
            parsingManager.AddParser(pStatus);
            //PSuccess
            //PFailure
            //Wspólną częśc pakietów zaimplementowano jako Answer
            PAnswer answer = new PAnswer(objectName);
            // Both positive and negative answers arrive here and go to the same register handler.
            answer.ParsingResult += DoOnRegisterResult;
            parsingManager.AddParser(answer);

            //PSubscriberRefresh
            PSubscriberRefresh pSubscriberRefresh = new PSubscriberRefresh(objectName);
            // Refreshes and events (below) share one handler, so listeners receive a single
            // OnSubscriberState stream.
            pSubscriberRefresh.ParsingResult += DoOnSubscribersState;
            parsingManager.AddParser(pSubscriberRefresh);

            //PSubscriberEvent
            PSubscriberEvent pSubscriberEvent = new PSubscriberEvent(objectName);
            pSubscriberEvent.ParsingResult += DoOnSubscribersState;
            parsingManager.AddParser(pSubscriberEvent);

            //PIdDeleted
            PIdDeleted pIdDeleted = new PIdDeleted();
            pIdDeleted.ParsingResult += DoOnIdDeleted;
            parsingManager.AddParser(pIdDeleted);
        }

        private void DoOnIdDeleted(object sender, DataEventArgs<object> e)
        { 
            // An "as" cast: data of any other type is silently dropped and no event is raised.
            var pIdDeleted = e.Data as IProtocolObjectId;
            if (OnIdDeleted != null && pIdDeleted != null)
            {
                OnIdDeleted(this, new DataEventArgs<IProtocolObjectId>(pIdDeleted));
            }
        }
        private void DoOnSubscribersState(object sender, DataEventArgs<object> e) 
        {
            var subscriber = e.Data as ISubscriber;
            if (OnSubscriberState != null && subscriber != null)
            {
                OnSubscriberState(this, new DataEventArgs<ISubscriber>(subscriber)); 
            }
        }
        private void DoOnRegisterResult(object sender, DataEventArgs<object> e)
        {
            ICmdResult cmdResult = e.Data as ICmdResult;
            // "is" on a null reference is false, so an answer that is not an ICmdResult leaves the
            // flag false.
            if (cmdResult is ICmdPositiveResult)
            {
                bRegisterResult = true;
            }
            // Break runs for every answer, including negative ones and ones whose data is not an
            // ICmdResult. It comes after the flag, so the Register it releases reads this answer.
            blocker.Break();
            // Raised after Break, and only for real ICmdResult data that has a listener.
            if (OnRegisterAnswer != null && cmdResult != null)
            {
                OnRegisterAnswer(this, new DataEventArgs<ICmdResult>(cmdResult));
            }
        }

        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // Wraps the incoming error's text, with "Object Status: " in front, in a new Error
                // before raising it.
                OnError(this, new DataEventArgs<IError>(new Model.Communication.Protocols.Ctip2.Error.Error("Object Status: " + e.ToString())));
            }
        }
        #endregion
    }
}
