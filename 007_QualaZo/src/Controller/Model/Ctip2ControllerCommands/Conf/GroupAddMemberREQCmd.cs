/*
 * Wraps a Ctip2 group-add-member request as an asynchronous command that works through a visitor
 * round trip. Execute hands the command to the facade's ServeCtip2Controller, and the visit copies
 * the command's CId into Param before calling PerformGroupAddMemberREQCmd on the controller. A
 * result or timeout coming back through the base class is re-raised as a typed event that carries
 * this command.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    class GroupAddMemberREQCmd :Ctip2AsynCmd,  IGroupRemoveAddMemberREQCmd

    
    {
        public GroupAddMemberREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a Param nothing is sent and isDone is not set here, so Execute reports
            // whatever isDone already held.
            if (this.Param != null)
            {
                this.Param.CId = this.CId.Value;
                controller.PerformGroupAddMemberREQCmd(this.Param);
                isDone = true;
            }
        }


        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<GroupAddMemberREQCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<GroupAddMemberREQCmd>(this));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            // Returns the isDone flag, which the visit sets once the request has been passed to a
            // controller.
            return isDone;
        }

        public event EventHandler<DataEventMultiArgs<GroupAddMemberREQCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<GroupAddMemberREQCmd>> OnTimeOut;

        GroupAddMemberREQParam param = null;
        public GroupAddMemberREQParam Param
        {
            get { return param; }
            set { param = value; }
        }

    }
}
