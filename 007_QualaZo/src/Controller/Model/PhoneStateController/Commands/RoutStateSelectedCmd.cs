using System;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    /// <summary>
    /// Polecenie wybrania jednego z dostepnych stanów połączenia
    /// </summary>
    class RoutStateSelectedCmd : IPhoneStateCtrlCmd, IAbstractCommand
    {
        /// <summary>
        /// Sends the selected route state to the phone state controller.
        /// </summary>
        private IPhoneStateControllerElement cFacade = null;
        IRouteState selected;
        /// <summary>
        /// Wlasciwosc będaca wskaznikiem na obiekt opisujący stan połączenia
        /// </summary>
        public IRouteState Selected { get { return selected; } set { selected = value; } }
        private bool isDone = false;

        public RoutStateSelectedCmd( IPhoneStateControllerElement cFacade )
        {
            if ( cFacade != null )
            {
                this.cFacade = cFacade;
            }
            else
                throw new System.ArgumentNullException();
        }

        /// <summary>
        /// Metoda wywolywana przez fabryke w kontorlerze stanu połaczenia jezeli jej uzytkwanie zostało dozwolone 
        /// </summary>
        /// <param name="controller">wskaznik na kontorler obslugujący stan połaczenia dozwolony przez inne filtry</param>
        public void VisitPhoneStateController( IPhoneStateController controller )
        {
            // A null Selected leaves isDone false and the controller is not called.
            if ( Selected != null )
            {
                controller.RoutStateSelected( Selected );
                isDone = true;
            }
        }

        /// <summary>
        /// Metoda zlecajaca uruchomienie tego rozkazu
        /// </summary>
        public bool Execute()
        {
            // Returns true only if the facade visited this command with a non-null Selected.
            cFacade.ServePhoneStateController( this );
            return isDone;
        }
    }
}
