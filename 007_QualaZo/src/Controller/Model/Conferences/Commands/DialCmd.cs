/*
 * Dials a conference through a visitor-style command. Execute clears isDone and passes the command
 * to the facade. If VisitConferencesController runs, it picks a controller Dial overload based on
 * whether ConferencePart is set. Execute returns true only when Conference was non-null at the
 * visit, so a Dial call was made.
 */
using System;
using QualaZo.Model.ModelApi.Communication;


using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    internal class DialCmd : IConferCtrlCmd, QualaZo.Controller.Commands.IAbstractCommand
    {
        #region fields
        IConferencesControllerElement cFacade = null;
        bool isDone = false;

        /// <summary>
        /// Passed unchanged to whichever Dial overload is chosen, so both paths report through the
        /// same handler.
        /// </summary>
        public EventHandler<DataEventArgs<ICmdResult>> ResultHandler;
        #endregion

        #region public properties
        public IConference Conference { get; set; }
        public IConferencePart ConferencePart { get; set; }
        #endregion

        #region public methods
        public DialCmd(IConferencesControllerElement cFacade)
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
            if (Conference != null)
            {
                // With Conference set and ConferencePart null, the two-argument Dial is used. With
                // both set, the part is passed as well.
                if (ConferencePart == null)
                {
                    controller.Dial(Conference, ResultHandler);
                }
                else
                {
                    controller.Dial(Conference, ConferencePart, ResultHandler);
                }
                // Set on both branches, so a null Conference is the only case that leaves Execute
                // returning false.
                this.isDone = true;
            }
        }

        public bool Execute()
        {
            // Cleared first so that a reused command cannot report an earlier run's success.
            this.isDone = false;

            cFacade.ServeConferencesController(this);

            return this.isDone;
        }
        #endregion
    }
}
