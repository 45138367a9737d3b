/*
 * Subscribes caller-supplied handlers to a conferences controller's new-conference and
 * conference-removed events. Execute resets isDone, passes the command to the facade's
 * ServeConferencesController and returns isDone. Only VisitConferencesController sets isDone, and
 * only when at least one of the two handler fields is non-null, so assign the handlers before
 * calling Execute.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    class AddConferencesObserverCmd : IConferCtrlCmd
    {
        public EventHandler<DataEventArgs<IConference>> NewConferenceHandler;
        public EventHandler<DataEventArgs<IConference>> RemovedConferenceHandler;

        private IConferencesControllerElement cFacade = null;
        private bool isDone = false;

        public AddConferencesObserverCmd(IConferencesControllerElement cFacade)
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

        /// <summary>
        /// Each visit adds the handlers again, so running Execute twice subscribes them twice; with
        /// both fields null nothing is attached.
        /// </summary>
        public void VisitConferencesController(IConferencesController controller)
        {
            if (NewConferenceHandler != null)
            {
                controller.OnNewConference += NewConferenceHandler;
                isDone = true;
            }

            if(RemovedConferenceHandler != null)
            {
                controller.OnConferenceRemoved += RemovedConferenceHandler;
                isDone = true;
            }

        }

        public bool Execute()
        {
            isDone = false;
            cFacade.ServeConferencesController(this);
            return isDone;
        }
    }
}
