/*
 * Adds one subscriber to a conference through two CTI requests. DoRun sends CADD, and the matching
 * CPST notification makes OnCPST send CDIAL for the element id it reports. The OK that follows is
 * reported as success through OnResult to the handler's add-result method, and a refusal from the
 * CTI side is reported with its code. A shared state field keeps the add phase apart from the dial
 * phase, and Set must be called before DoRun.
 */
using System.Collections.Generic;
using System.Diagnostics;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Conference;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    /// <summary>
    /// normal add
    /// 
    /// Desription:   
    /// Request: CADD ConferenceNumber Party
    /// Response info: +CPST:... SUBSCRIBE <...>      
    /// Response OK: 
    ///     
    /// Request: CDIAL ConferenceNumber ElementID
    /// Response OK:       
    /// Response info: +CPST: ConferenceNumber SUBSCRIBE <Number>,”Idx”,CONNECT
    ///                ConferenceNumber IN_DIALING idx
    /// 
    /// </summary>
    class CmdConfElemAddNow : CmdGeneral
    {
        /// <summary>
        /// Conference number sent with both requests and compared with the ConfNo of each incoming
        /// CPST event.
        /// </summary>
        private uint ConfId
        {
            get;
            set;
        }

        /// <summary>
        /// Set requires exactly one entry, and DoRun adds only the first one, while OnCPST accepts
        /// events for any entry.
        /// </summary>
        private List<string> Numbers
        {
            get;
            set;
        }

        public CmdConfElemAddNow(ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler)
            : base(iCTIProtocol, handler)
        {
            OnResult += handler.DoOnCElAddResult;
            
            // The subscription lasts as long as the command and is removed again in DoCleanUp when
            // disposing.
            iCTIP.OnCPST+= OnCPST;
        }

        protected override void DoCleanUp(bool disposing)
        {
            if (disposing)
            {

                if (iCTIP != null)
                {
                    iCTIP.OnCPST -= OnCPST;
                }
            }

        }

        enum State
        {
            Add,
            Dial
        }
        /// <summary>
        /// Add until the CPST notification for our subscriber arrives, then Dial. DoOnOK reports
        /// success only in Dial, so the OK that answers CADD is ignored.
        /// </summary>
        State state = State.Add;

        void OnCPST(object sender, ConferenceElemBaseEventArgs arg)
        {
            if (arg is ConferenceElemUniqueEventArgs)
            {
                var info = arg as ConferenceElemUniqueEventArgs;

                // Events for other conferences or subscribers are ignored, e.g. a CPST for
                // conference 20 while ConfId is 19.
                if (info.ConfNo == ConfId && Numbers.Exists((i) => i == info.SubscriberNo))
                {
                    // requirements:
                    // 1. only PBX Digital
                    // 2. CPST: 19 SUBSCRIBE 3630 #CTP#,24,,18-11-2014,14:30:19.245
                    // CPST: 19,0,DIALING,18-11-2014,14:30:19.266
                    // CPST: 19,0,WAITING,18-11-2014,14:30:20.676
                    // CPST: 19,0,OK,18-11-2014,14:30:24.057
                    // CPST: 19,0,CONNECT,18-11-2014,14:30:24.057
                    // CPST: 19,0,DISCONNECT,18-11-2014,14:30:26.117

                    if (info.State == ElementState.Connect)
                    {
                        // A Connect event finishes the command directly, even when CDIAL has not
                        // been sent yet.
                        state = State.Dial;
                        DoOnOKHandled(null);// delegate result to Start
                        return;
                    }

                    // Only the first matching non-Connect event sends CDIAL. Later events such as
                    // DIALING or WAITING find state Dial and do nothing.
                    if (state == State.Add)//after answer
                    {
                        state = State.Dial;
                        iCTIP.CDIAL(ConfId, info.IdInConference);
                    }
                }
            }
        }

        public void Set(uint confId, List<string> numbers)
        {
            Trace.Assert(numbers.Count == 1);

            this.ConfId = confId;
            this.Numbers = numbers;
        }

        //Start state: NEW/FINISHED,STOP
        protected override void DoRun()
        {
            state = State.Add;
            iCTIP.CADD(ConfId, Numbers[0]);
        }

        protected override void DoOnOK(string[] parameters)
        {
            if (state == State.Dial)
            {
                if (OnResult != null)
                    OnResult(this, new DataEventArgs<ICmdResult>(new CmdPositiveResult()));
            }
        }

        /// <summary>
        /// A refusal ends the command with its code in either phase.
        /// </summary>
        protected override void DoOnNA(int code)
        {
            if (OnResult != null)
                OnResult(this, new DataEventArgs<ICmdResult>(new CmdNegativeResult(code)));
        }
    }


}
