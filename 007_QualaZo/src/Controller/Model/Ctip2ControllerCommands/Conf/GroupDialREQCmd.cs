/*
 * Sends a group-dial request to the exchange as an asynchronous command. DoOnExecute hands the
 * command to the facade and returns isDone. The visit sets isDone only after it stamps this
 * command's CId into a non-null Param and passes it to PerformGroupDialREQCmd. DoOnResult and
 * DoOnTimeOut raise OnResult or OnTimeOut, passing the command itself.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    /// <summary>
    /// Command that asks the exchange to dial the members of a group, with a result and a timeout
    /// event.
    /// </summary>
    class GroupDialREQCmd : Ctip2AsynCmd, IGroupDialREQCmd
    {
        public event EventHandler<DataEventMultiArgs<GroupDialREQCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<GroupDialREQCmd>> OnTimeOut;

        public GroupDialREQParam Param { get; set; }

        public GroupDialREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a Param nothing is sent and isDone is left as it was.
            if (Param != null)
            {
                // This overwrites any command id Param already held, so a reused Param always
                // carries the current CId.
                Param.CId = CId.Value;
                controller.PerformGroupDialREQCmd(Param);
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
                OnResult(this, new DataEventMultiArgs<GroupDialREQCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
                OnTimeOut(this, new DataEventArgs<GroupDialREQCmd>(this));
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
    }
}
