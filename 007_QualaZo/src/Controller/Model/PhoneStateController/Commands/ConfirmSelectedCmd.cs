using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    /// <summary>
    /// Polecenie reakcji na zdarzenie podniesienie słuchawki
    /// </summary>
    class ConfirmSelectedCmd : IPhoneStateCtrlCmd, IAbstractCommand
    {
        private IPhoneStateControllerElement cFacade = null;
        private bool isDone = false;

        public ConfirmSelectedCmd( IPhoneStateControllerElement cFacade )
        {
            if ( cFacade != null )
            {
                this.cFacade = cFacade;
            }
            else
                throw new System.ArgumentNullException();
        }

        /// <summary>
        /// Metoda wywolywana przez fabryke w kontorlerze stanu połaczenia 
        /// </summary>
        /// <param name="controller">wskaznik na kontorler obslugujący stan połaczenia </param>
        public void VisitPhoneStateController( IPhoneStateController controller )
        {
            // No preconditions: any visit confirms and marks the command done.
            controller.Confirm();
            isDone = true;
        }

        /// <summary>
        /// Metoda zlecajaca uruchomienie tego rozkazu
        /// </summary>
        public bool Execute()
        {
            // False means the facade did not dispatch this command to the controller.
            cFacade.ServePhoneStateController( this );
            return isDone;
        }
    }
}
