/*
 * Handles the Calls channel of the Ctip2 protocol: PerformCmd hands parameters to the base Send,
 * and AddParsers registers parsers with the shared parsing manager and turns their results into
 * typed events. Each handler casts the parser's object data to the event's type with as, so data
 * of the wrong type is raised as null rather than thrown. Command answers also break the shared
 * blocker before OnCallAnswer fires, and parser errors are wrapped and reported through OnError.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using SeldaRix.Data.History;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class Call : Base, ICall
    {
        public override event EventHandler<DataEventArgs<IError>> OnError;
        public event EventHandler<DataEventArgs<IRoute>> OnRouteData;
        public event EventHandler<DataEventArgs<EHookOff?>> OnHookOff;
        public event EventHandler<DataEventArgs<IRegisterInfo>> OnRegisterInfoAnswer;
        public event EventHandler<DataEventArgs<RecordEVResult>> OnRecordEvent;
        public event EventHandler<DataEventArgs<ILineList>> OnGetLineListReqAns;
        public event EventHandler<DataEventArgs<ICmdResult>> OnCallAnswer;

        /// <summary>
        /// The "Calls" name goes to the base along with the manager, writer and blocker, and
        /// PAnswer below is built with the same name.
        /// </summary>
        public Call(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Calls")
        {
        }
        
        public void PerformCmd(IParam param)
        {
            Send(param);
        }

        protected override void AddParsers()
        {
            // PCalls gets no handler here and is only registered with the manager.
            PCalls pCalls = new PCalls();
            parsingManager.AddParser(pCalls);

            PAnswer pAnswer = new PAnswer("Calls");
            pAnswer.ParsingResult += DoOnAnswer_Parsing;
            parsingManager.AddParser(pAnswer);
            
            PHoookOff pHookOff = new PHoookOff();
            pHookOff.ParsingResult += hookOffRequest_ParsingResult;
            parsingManager.AddParser(pHookOff);

            var eventTag = new PRefreshEvent();
            eventTag.ParsingResult += eventTag_ParsingResult;
            parsingManager.AddParser(eventTag);
            eventTag.ErrorOccurred += eventTag_ErrorOccurred;

            // Refresh and change events share one result handler and one error handler, so both
            // surface as OnRouteData or OnError in the same way.
            var changeEvent = new PChangeEvent();
            changeEvent.ParsingResult += eventTag_ParsingResult;
            parsingManager.AddParser(changeEvent);
            changeEvent.ErrorOccurred += eventTag_ErrorOccurred;

            var recordev = new PRecord();
            recordev.ParsingResult += recordev_ParsingResult;
            parsingManager.AddParser(recordev);

            var pRegInfo = new PRegisterInfo_Ans();
            pRegInfo.ParsingResult += registerInfoAns_ParsingResult;
            parsingManager.AddParser(pRegInfo);

            var pLineList = new PLineListAns();
            pLineList.ParsingResult += lineListAns_ParsingResult;
            parsingManager.AddParser(pLineList);
        }

        void recordev_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (OnRecordEvent != null)
                OnRecordEvent(sender, new DataEventArgs<RecordEVResult>(e.Data as RecordEVResult));
            return;
        }

        void lineListAns_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (OnGetLineListReqAns != null)
                OnGetLineListReqAns(sender, new DataEventArgs<ILineList>(e.Data as ILineList));
        }

        void registerInfoAns_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (OnRegisterInfoAnswer != null)
                OnRegisterInfoAnswer(sender, new DataEventArgs<IRegisterInfo>(e.Data as IRegisterInfo));
        }

        void hookOffRequest_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (OnHookOff != null)
                OnHookOff(sender, new DataEventArgs<EHookOff?>(e.Data as EHookOff?));
            return;
        }

        void eventTag_ErrorOccurred(object sender, DataEventArgs<string> e)
        {
            // The parser's message is wrapped in an Error and routed through the overridden Error
            // method below, which adds the Calls prefix.
            Error(new Error.Error(e.Data));
        }
        
        /// <summary>
        /// Звонок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void eventTag_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (e == null || e.Data == null)
            {
                return;
            }
            // Data of any other type is dropped silently, and the event is raised with this
            // object, not the parser, as sender.
            if (e.Data is IRoute)
            {
                var r = e.Data as IRoute;
                if (OnRouteData != null)
                {
                    OnRouteData(this, new DataEventArgs<IRoute>(r));
                }
            }
        }

        /// <summary>
        /// Событие успехо/неуспеха запроса
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoOnAnswer_Parsing(object sender, DataEventArgs<object> e)
        {
            // An empty answer returns before blocker.Break, so the blocker is not broken for it.
            if (e == null || e.Data == null)
                return;
            
            // Break comes before the event, so the blocker is released even when nobody subscribes
            // to OnCallAnswer.
            blocker.Break();
            // An answer that is not an ICmdResult is still forwarded, as null.
            var result = e.Data as ICmdResult;
            if (OnCallAnswer != null)
                OnCallAnswer(this, new DataEventArgs<ICmdResult>(result));
        }

        /// <summary>
        /// Ошибка
        /// </summary>
        /// <param name="e"></param>
        protected override void Error(IError e)
        {
            if (OnError != null)
                OnError(this, new DataEventArgs<IError>(new Error.Error("Object Calls: " + e)));
        }
    }
}
