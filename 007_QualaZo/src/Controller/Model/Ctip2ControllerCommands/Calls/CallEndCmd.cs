/*
 * Ends a call for the Ctip2 controller as an asynchronous command. Execute hands the command to
 * the facade, and the facade is expected to call back DoOnVisitCtip2Controller with the
 * controller. That callback copies the command's CId into the caller-supplied CallEndParam. It
 * then either sends the parameter through PerformCallCmd or, under the VoIP setting, drops the SIP
 * call that matches the parameter's CR. Results and timeouts from the base class are passed on to
 * the OnResult and OnTimeOut listeners.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Implementation of command for ending call. Command have interface for setting CallEndParam. On fire DoOnExecute it
    /// calls appropriate method to Ctip2Controller, or drops the call directly when VoIP is used.
    /// </summary>
    internal class CallEndCmd : Ctip2AsynCmd, ICallEndCmd, ICallCRCmd
    {
        /// <summary>
        /// Raised with the command and its result, either from DoOnResult or directly when a VoIP
        /// call is dropped.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<CallEndCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<CallEndCmd>> OnTimeOut;

        /// <summary>
        /// Must be set before execution; with a null value the visit sends nothing and isDone stays
        /// false.
        /// </summary>
        private CallEndParam param;

        public CallEndParam Param
        {
            get { return param; }
            set { param = value; }
        }
        
        public CallEndCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                // CId is read through Value, so the command must already hold an id at this point.
                Param.CId = CId.Value;
                if (!GalroliaSettings.Default.IsUsingVOIP)
                {
                    controller.PerformCallCmd(Param);
                }
                else
                {
                    // A CR that fails to parse leaves cr at 0, so "12a" is looked up as "0"; a
                    // parsed CR is normalised, so "042" becomes "42".
                    int cr = 0;
                    int.TryParse(this.Param.CR, out cr);
                    int? callId = controller.GetCommandFactory().SIPFactory.GetCallIDFromCR(cr.ToString());
                    // When no SIP call matches the CR, the request falls back to the controller
                    // path used without VoIP.
                    if (callId != null)
                    {
                        controller.GetCommandFactory().SIPFactory.DropCall(callId.Value, pjsip_status_code.PJSIP_SC_DECLINE);

                        // On this path the positive result is reported at once, because the
                        // command never goes through the controller.
                        if(OnResult != null)
                        {
                            OnResult(this, new DataEventMultiArgs<CallEndCmd, ICmdResult>(this, new CmdPositiveResult()));
                        }

                        // On the local drop the command takes itself out of the queue and gives
                        // back its CId itself.
                        RemoveFromQueue();
                        ReleaseCId();
                    }
                    else
                    {
                        controller.PerformCallCmd(Param);
                    }
                }
                // Set in every branch once Param is present, and DoOnExecute returns this flag.
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<CallEndCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<CallEndCmd>(this));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        /// <summary>
        /// Requires Param to be set; a null CR comes back as an empty string.
        /// </summary>
        public string GetCR()
        {
            return param.CR != null ? param.CR : String.Empty;
        }
    }
}
