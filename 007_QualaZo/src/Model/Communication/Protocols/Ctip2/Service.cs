/*
 * Wires the CTIP2 "Service" parsers into the parsing manager and turns their results into events.
 * Answer results first release the blocker, then raise OnServicesAnswer. State results for
 * accounting, do-not-disturb, the forwarding variants and keypad lock all raise OnServicesState.
 * Errors reported to Error are re-raised as a new error whose text is prefixed with the object
 * name.
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System;
using System.Linq;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Services;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class Service : Base, IService
    {
        /// <summary>
        /// "Service" is handed to Base as this object's name. The same string is passed to every
        /// sub-parser below.
        /// </summary>
        public Service(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Service")
        {
        }

        public event EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IService>> OnServicesState;
        public event EventHandler<DataEventArgs<ICmdResult>> OnServicesAnswer;
        /// <summary>
        /// Overrides the Base event, so errors raised by Error are seen by subscribers through this
        /// declaration.
        /// </summary>
        public override event EventHandler<DataEventArgs<IError>> OnError;

        protected override void AddParsers()
        {
            ///////////////
            // Services.//
            /////////////

            // Main parser.
            PService pService = new PService();
            // The main parser is registered with no ParsingResult handler, so its own results
            // raise nothing here.
            parsingManager.AddParser(pService);

            // General result when getting data from server and from modules.
            PAnswer pAnswer = new PAnswer("Service");
            // This is the only parser tied to DoOnServiceAnswer and so the only path that calls
            // blocker.Break.
            pAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnServiceAnswer);
            parsingManager.AddParser(pAnswer);

            // Accounting.
            PAccService pAccService = new PAccService("Service");
            // Seven subscriber-service parsers share DoOnSubscriberServices. A listener to
            // OnServicesState gets every kind through one event and must tell them apart from the
            // data.
            pAccService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pAccService);

            // Do Not Disturb.
            PDndService pDndService = new PDndService("Service");
            pDndService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pDndService);

            // Call Forwarding.
            PFwdService pFwdService = new PFwdService("Service");
            pFwdService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pFwdService);

            // Call Forwarding.
            PFwdAllService pFwdAllService = new PFwdAllService("Service");
            pFwdAllService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pFwdAllService);

            // Call Forwarding on busy.
            PFwdOnBusyService pFwdOnBusyService = new PFwdOnBusyService("Service");
            pFwdOnBusyService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pFwdOnBusyService);

            // Call Forwarding on no answer.
            PFwdNoAnswerService pFwdNoAnswerService = new PFwdNoAnswerService("Service");
            pFwdNoAnswerService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pFwdNoAnswerService);

            // Keypad lock.
            PLockService pLockService = new PLockService("Service");
            pLockService.ParsingResult += new EventHandler<DataEventArgs<object>>(DoOnSubscriberServices);
            parsingManager.AddParser(pLockService);
        }

        private void DoOnServiceAnswer(object sender, DataEventArgs<object> e)
        {
            // Break runs first and unconditionally. It happens even with no handler attached or
            // when the data is not an ICmdResult.
            blocker.Break();

            // The as-cast yields null for data of any other type, and that null is still forwarded
            // in the event.
            ICmdResult res = (e.Data as ICmdResult);

            if (null != OnServicesAnswer)
            {
                OnServicesAnswer(this, new DataEventArgs<ICmdResult>(res));
            }
        }

        private void DoOnSubscriberServices(object sender, DataEventArgs<object> e)
        {
            QualaZo.Model.ModelApi.Communication.Ctip2.IService state = (e.Data as QualaZo.Model.ModelApi.Communication.Ctip2.IService);
            // Unlike the answer path, null or wrongly typed states are dropped here rather than
            // forwarded.
            if (null != OnServicesState && null != state)
            {
                OnServicesState(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IService>(state));
            }
        }

        protected override void Error(IError e)
        {
            if (null != OnError)
            {
                // Only the text of the incoming error goes on. It is wrapped as a new Error with
                // the prefix "Object Service: ".
                OnError(this, new DataEventArgs<IError>(new global::QualaZo.Model.Communication.Protocols.Ctip2.Error.Error("Object Service: " + e.ToString())));
            }
        }
    }
}
