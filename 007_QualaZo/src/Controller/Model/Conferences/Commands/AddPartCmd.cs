/*
 * Adds a participant to a conference through a visitor-style command. Execute clears isDone and
 * hands the command to the facade. If VisitConferencesController then runs with both Conf and Part
 * set, it forwards them with ResultHandler to the controller. The return value reports whether
 * that hand-off happened.
 */
using System;
using QualaZo.Model.ModelApi.Communication;


using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    internal class AddPartCmd : IConferCtrlCmd, QualaZo.Controller.Commands.IAbstractCommand
    {
        #region fields
        IConferencesControllerElement cFacade = null;
        bool isDone = false;

        /// <summary>
        /// Passed as it is to controller.AddPart, so whatever the caller assigned, null included,
        /// reaches the controller.
        /// </summary>
        public EventHandler<DataEventArgs<ICmdResult>> ResultHandler;
        #endregion

        #region public properties
        public IConference Conf { get; set; }
        public IConferencePart Part { get; set; }
        #endregion

        #region public methods
        public AddPartCmd(IConferencesControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public void VisitConferencesController(IConferencesController controller)
        {
            // If either property is null, nothing is sent and isDone stays false, so Execute
            // returns false.
            if (Conf != null && Part != null)
            {
                controller.AddPart(Conf, Part, ResultHandler);
                this.isDone = true;
            }
        }

        public bool Execute()
        {
            // Cleared first so that a reused command cannot report an earlier run's success.
            this.isDone = false;

            cFacade.ServeConferencesController(this);

            return isDone;
        }
        #endregion
    }
}
