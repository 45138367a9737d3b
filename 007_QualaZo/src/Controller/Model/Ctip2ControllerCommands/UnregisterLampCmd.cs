/*
 * Asks the controller to stop observation, as an asynchronous command that reports back through
 * OnResult or OnTimeOut. DoOnExecute hands the command to the facade and returns isDone. Any visit
 * sends a request, because a missing Param is replaced by a new UnregisterParam. Before
 * StopObservation is called, Param's Id is cleared and this command's CId is stamped in.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// This command will end the observation mode
    /// </summary>
    class UnregisterLampCmd : Ctip2AsynCmd, IUnregisterLampCmd
    {
        /// <summary>
        /// The public events are backed by these private delegates, and DoOnResult and DoOnTimeOut
        /// invoke the delegates directly.
        /// </summary>
        private EventHandler<DataEventMultiArgs<UnregisterLampCmd, ICmdResult>> evOnResult;
        private EventHandler<DataEventArgs<UnregisterLampCmd>> evOnTimeOut;

        public event EventHandler<DataEventMultiArgs<UnregisterLampCmd, ICmdResult>> OnResult
        {
            add { evOnResult += value; }
            remove { evOnResult -= value; }
        }

        public event EventHandler<DataEventArgs<UnregisterLampCmd>> OnTimeOut
        {
            add { evOnTimeOut += value; }
            remove { evOnTimeOut -= value; }
        }

        private UnregisterParam param;

        public UnregisterParam Param
        {
            get { return param; }
            set { param = value; }
        }

        public UnregisterLampCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            
        }
        

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // The default Param is kept on the command, so later runs reuse it and overwrite its
            // Id and CId each time.
            if (Param == null)
            {
                Param = new UnregisterParam();
            }

            if (Param != null)
            {
                // no observation id is provided
                Param.Id = null;

                // set new command id
                Param.CId = CId.Value;

                // isDone is set right after this call returns, whatever the exchange later
                // answers.
                controller.StopObservation(Param);

                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (evOnResult != null)
            {
                // The command is both the sender and the first data item, and the result is the
                // second item.
                evOnResult(this, new DataEventMultiArgs<UnregisterLampCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            // the success of the command execution
            // doesn't mean that the requested operation is finished with success
            return isDone;
        }

        protected override void DoOnTimeOut()
        {
            if (evOnTimeOut != null)
            {
                evOnTimeOut(this, new DataEventArgs<UnregisterLampCmd>(this));
            }

        }
    }
}
