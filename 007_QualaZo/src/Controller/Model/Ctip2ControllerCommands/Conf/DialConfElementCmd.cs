using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    /// <summary>
    /// Class for ctip2 command
    /// </summary>
    internal class DialConfElementCmd : Ctip2AsynCmd, IDialConfElementCmd
    {
        /// <summary>
        /// Rised after getting response from proxy
        /// </summary>
        public event EventHandler<DataEventMultiArgs<DialConfElementCmd, ICmdResult>> OnResult;
        /// <summary>
        /// Rised after execeeding response waiting time
        /// </summary>
        public event EventHandler<DataEventArgs<DialConfElementCmd>> OnTimeOut;
        /// <summary>
        /// Ctip2 Parameters
        /// </summary>
        public ConfDialParam Param { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">Execution services</param>
        /// <param name="cidController">Identificator controller</param>
        public DialConfElementCmd(ICtip2ControllerTimeoutElement cFacade,
            ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // If Param is missing nothing is sent and Execute returns the current isDone.
            if (Param != null)
            {
                // The command id goes into the parameters so the conference reply can be matched
                // to this command.
                Param.CId = CId.Value;
                // The same parameter type may serve several conference operations; the DIAL type
                // selects dialing into the conference.
                controller.PerformConfCmd(Param, EConfCommandTypes.DIAL);
                // Set only after the request is passed on; the result of the dial arrives
                // asynchronously through OnResult or OnTimeOut.
                isDone = true;
            }
        }
        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this,
                    new DataEventMultiArgs<DialConfElementCmd, ICmdResult>(this, result));
            }

        }
        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<DialConfElementCmd>(this));
            }
        }
        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override bool DoOnExecute()
        {
            // The controller visit runs through the facade and must finish before isDone is
            // returned.
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }
    }
}
