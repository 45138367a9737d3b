/*
 * Sends a group conference acoustics request as an asynchronous Ctip2 command. DoOnExecute asks
 * the facade to serve the command to the Ctip2 controller. The visit writes the command id into
 * Param and passes Param to the controller. Results and time-outs delivered through the base class
 * are raised again as the typed OnResult and OnTimeOut events.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    class GroupConfAcousticsREQCmd : Ctip2AsynCmd, IGroupConfAcousticsREQCmd
    {
        public event EventHandler<DataEventMultiArgs<GroupConfAcousticsREQCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<GroupConfAcousticsREQCmd>> OnTimeOut;
        /// <summary>
        /// Param starts as null and has to be assigned by the caller before Execute, or no request
        /// is sent.
        /// </summary>
        GroupConfAcousticsREQParam param;
        public GroupConfAcousticsREQParam Param
        {
            get { return param; }
            set { param = value; }
        }

        public GroupConfAcousticsREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // With Param null the visit does nothing, isDone stays false and DoOnExecute returns
            // false.
            if (Param != null)
            {
                // Param.CId is overwritten with this command's current id, so any CId set by the
                // caller is replaced.
                Param.CId = CId.Value;
                controller.PerformGroupConfAcousticsREQCmd(Param);
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            // A C# event with no subscribers is null, so it is raised only when a handler is
            // attached.
            if (OnResult != null)
            {
                OnResult(this,
                    new DataEventMultiArgs<GroupConfAcousticsREQCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this,
                    new DataEventArgs<GroupConfAcousticsREQCmd>(this));
            }
        }

        protected override bool DoOnExecute()
        {
            // isDone reflects the visit only if the facade called it before returning.
            cFacade.ServeCtip2Controller(this); return isDone;
        }
        
    }
}
