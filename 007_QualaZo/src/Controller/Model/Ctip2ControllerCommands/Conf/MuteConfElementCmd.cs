/*
 * Sends a conference MUTE request for one element and reports the outcome. Execute leads to
 * DoOnExecute, which passes the command to cFacade.ServeCtip2Controller; that call visits back
 * into DoOnVisitCtip2Controller, where Param receives the command's CId and is sent with
 * EConfCommandTypes.MUTE. The result or a timeout arrives later through DoOnResult or DoOnTimeOut
 * and is passed on to subscribers.
 */
namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.QualaZo_II.Tools;
    using System;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;

    internal class MuteConfElementCmd : Ctip2AsynCmd, IMuteConfElementCmd
    {
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                Param.CId = CId.Value;
                controller.PerformConfCmd(Param,EConfCommandTypes.MUTE);
                // With a null Param nothing is sent and isDone keeps its previous value.
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<MuteConfElementCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<MuteConfElementCmd>(this));
            }
        }

        public event EventHandler<DataEventMultiArgs<MuteConfElementCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<MuteConfElementCmd>> OnTimeOut;

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // isDone is read right after serving, so it reflects this visit only if
            // ServeCtip2Controller calls back before it returns.
            return isDone;
        }

        public MuteConfElementCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController,true)
        { }

        #region IMuteConfElementCmd Members

        public ConfMuteParam Param{get; set; }

        #endregion
    }
}
