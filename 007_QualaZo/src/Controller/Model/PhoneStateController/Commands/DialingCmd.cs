using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    /// <summary>
    /// Polecenie reakcji na polecenie wykonania połączenia
    /// </summary>
    class DialingCmd : IPhoneStateCtrlCmd, IAbstractCommand
    {
        private IPhoneStateControllerElement cFacade = null;
        private bool isDone = false;

        private EventHandler<DataEventMultiArgs<DialCmd, ICmdResult>> dialResultHandler;

        /// <summary>
        /// Wlasciwosc będaca numerem telefonu któy z ma bu z polaczony
        /// </summary>
        public string Number
        {
            get { return number; }
            set { number = value; }
        }
        private string number;

        public EventHandler<DataEventMultiArgs<DialCmd, ICmdResult>> DialResultHandler
        {
            get { return dialResultHandler; }
            set { dialResultHandler = value; }
        }

        public DialingCmd( IPhoneStateControllerElement cFacade )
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
            // A visit with a non-null Number only sets isDone; nothing is sent to the controller
            // here.
            if ( Number != null )
            {
                isDone = true;
            }
        }

        /// <summary>
        /// Metoda zlecajaca uruchomienie tego rozkazu
        /// </summary>
        public bool Execute()
        {
            // Returns true only if the facade visited this command and Number was set.
            cFacade.ServePhoneStateController( this );
            return isDone;
        }
    }
}
