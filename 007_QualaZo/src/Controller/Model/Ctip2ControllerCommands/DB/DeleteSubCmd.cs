/*
 * An asynchronous command that sends a database delete request. The constructor starts it with an
 * empty DBDeleteParam for callers to fill in. When the call controller visits it, it puts the
 * command's call id on the parameters and passes them on. Execute returns whether that visit
 * happened, and results and time-outs go out through the events.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;
namespace QualaZo.Controller.Model.Ctip2ControllerCommands.DB
{
    internal class DeleteSubCmd : Ctip2AsynCmd, IDeleteSubCmd
    {
        public event EventHandler<DataEventMultiArgs<IDeleteSubCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<IDeleteSubCmd>> OnTimeOut;

        public DBDeleteParam Param
        {
            get;
            set;
        }

        public DeleteSubCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            Param = new DBDeleteParam();
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                Param.CId = CId.Value;
                controller.PerformDBCmd(Param);
                // This stays false when Param was set to null. DoOnExecute then returns false and
                // nothing is sent.
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
                OnResult(this, new DataEventMultiArgs<IDeleteSubCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
                OnTimeOut(this, new DataEventArgs<IDeleteSubCmd>(this));
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
    }
}
