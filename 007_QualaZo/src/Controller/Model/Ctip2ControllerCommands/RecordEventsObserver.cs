/*
 * Subscribes to a CTIP2 controller's record events and re-raises each one to this command's own
 * subscribers. Execute asks the facade to serve the controller, and the facade calls back into the
 * visit method. That visit hooks the handler and marks the command done. The result and timeout
 * hooks do nothing.
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;
using SeldaRix.Data.History;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// do Obserwacji Comand
    /// </summary>
    internal class RecordEventsObserver : Ctip2AsynCmd
    {
        #region RRegisterObserver Members

        #region Constructors

        public RecordEventsObserver(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        #endregion

        public event EventHandler<DataEventArgs<RecordEVResult>> OnRecordEvent;

        #endregion

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // The subscription outlives Execute, so every later record event on the controller is
            // forwarded through controller_OnRecordEvent.
            controller.OnRecordEvent += controller_OnRecordEvent;
            isDone = true;
        }


        void controller_OnRecordEvent(object sender, DataEventArgs<RecordEVResult> e)
        {
            // The original sender is passed on, with a new args object wrapping the same Data.
            // Nothing is raised while there are no subscribers.
            if (OnRecordEvent != null) OnRecordEvent(sender, new DataEventArgs<RecordEVResult>(e.Data));


        }

        protected override bool DoOnExecute()
        {
            this.cFacade.ServeCtip2Controller(this);
            // True only if the facade called back into DoOnVisitCtip2Controller before returning.
            return this.isDone;
        }

        protected override void DoOnResult(ICmdResult result)
        {
        }

        protected override void DoOnTimeOut()
        {
        }
    }
}
