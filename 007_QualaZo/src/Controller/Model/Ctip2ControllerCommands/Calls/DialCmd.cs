/*
 * Places a call when the facade serves this command to the Ctip2 controller, either as a protocol
 * call request or, with the VOIP setting on, as a SIP call. Result and timeout outcomes reach
 * subscribers through OnResult and OnTimeOut. Param must be set before Execute, or the visit does
 * nothing.
 */
namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Properties;
    using QualaZo.QualaZo_II.Tools;
    using System;

    internal class DialCmd : Ctip2AsynCmd, IDialCmd, ICallCRCmd
    {
        public event EventHandler<DataEventMultiArgs<DialCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<DialCmd>> OnTimeOut;

        public DialCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (this.OnResult != null)
            {
                this.OnResult(this, new DataEventMultiArgs<DialCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (this.OnTimeOut != null)
            {
                this.OnTimeOut(this, new DataEventArgs<DialCmd>(this));
            }
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (this.Param != null)
            {
                if (!GalroliaSettings.Default.IsUsingVOIP)
                {
                    // The command's CId is copied into the parameters so the request carries this
                    // command's id.
                    this.Param.CId = base.CId.Value;
                    controller.PerformCallCmd(this.Param);
                }
                else
                {
                    // The SIP target joins the number and the configured connection address, so
                    // Number 100 with address host gives sip:100@host.
                    controller.GetCommandFactory().SIPFactory.MakeCall("sip:" + this.Param.Number + "@" + GalroliaSettings.Default.ConnIpAddressString, "");
                    // On this path the command finishes at once: a null result is reported, then
                    // the command leaves the queue and frees its CId.
                    base.Result(null);
                    base.RemoveFromQueue();
                    base.ReleaseCId();
                }
                this.isDone = true;
            }
        }

        protected override bool DoOnExecute()
        {
            this.cFacade.ServeCtip2Controller(this);
            return this.isDone;
        }

        public string GetCR()
        {
            return string.Empty;
        }

        public DialParam Param { get; set; }
    }
}
