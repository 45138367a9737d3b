/*
 * Sends a conference REMOVE request for one element and passes on its outcome. DoOnExecute hands
 * the command to cFacade.ServeCtip2Controller, which calls back into DoOnVisitCtip2Controller;
 * there the command's CId is copied into Param and PerformConfCmd is called with
 * EConfCommandTypes.REMOVE. The later result or timeout is raised as OnResult or OnTimeOut, with
 * this command attached.
 */
namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.QualaZo_II.Tools;
    using System;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;

    internal class RemoveConfElementCmd : Ctip2AsynCmd, IRemoveConfElementCmd
    {
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                // Param gets the CId of this command before the request goes out.
                Param.CId = CId.Value;
                controller.PerformConfCmd(Param,EConfCommandTypes.REMOVE);
                // isDone becomes true only when Param was present and the request was sent.
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<RemoveConfElementCmd,ICmdResult>(this,result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<RemoveConfElementCmd >(this));
            }
        }

        public event EventHandler<DataEventMultiArgs<RemoveConfElementCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<RemoveConfElementCmd>> OnTimeOut;

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // The return value depends on the visit having happened during ServeCtip2Controller,
            // because isDone is read right after it.
            return isDone;
        }

        public RemoveConfElementCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController,true)
        { }

        #region IRemoveConfElementCmd Members

        public ConfRemoveParam Param{get; set; }

        #endregion
    }
}
