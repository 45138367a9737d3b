/*
 * Sends one call request built from Param when the command is executed. DoOnExecute asks the
 * facade to serve the controller, which calls back into DoOnVisitCtip2Controller. There the
 * request either goes to the controller's PerformCallCmd or, when the VOIP setting is on, becomes
 * a SIP call placed at once. Replies and timeouts reach subscribers through OnResult and
 * OnTimeOut. Param must be set before execution; if it is null, nothing is sent and isDone is left
 * unchanged.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal class PickReqCmd : Ctip2AsynCmd, IPickReqCmd
    {
        #region Event
        public event EventHandler<DataEventMultiArgs<PickReqCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<PickReqCmd>> OnTimeOut;
        #endregion

        #region ATTRIBUTES

        private PickParam param;

        #endregion

        #region CONSTRUCTORS

        public PickReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true) // initialize automatically the cause id
        {
        }

        #endregion

        #region PROPERTIES

        public PickParam Param { get { return param; } set { param = value; } }

        #endregion

        #region METHODS

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                if (!GalroliaSettings.Default.IsUsingVOIP)
                {
                    // The command's id is copied into Param, so the request passed to
                    // PerformCallCmd carries it.
                    Param.CId = CId.Value;
                    controller.PerformCallCmd(Param);
                }
                else
                {
                    String cr = Param.CR;
                    controller.GetCommandFactory().SIPFactory.MakeCall("sip:*connect" + cr + "@" + GalroliaSettings.Default.ConnIpAddressString, cr);
                    // No reply is awaited on this path: Result is called with null, the command
                    // leaves the queue and its id is released straight away.
                    Result(null);
                    RemoveFromQueue();
                    ReleaseCId();
                }
                
                isDone = true;
            }
        }

        protected override void DoOnResult(QualaZo.Model.ModelApi.Communication.ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<PickReqCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<PickReqCmd>(this));
            }
        }

        #endregion

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        #region IPickReqCmd Implementation

        /// <summary>
        /// A null CR gives an empty string; Param itself must not be null here.
        /// </summary>
        public string GetCR()
        {
            return Param.CR ?? String.Empty;
        }

        #endregion
    }

}
