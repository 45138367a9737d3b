using QualaZo.Controller.Commands;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    /// <summary>
    /// Komenda - wlacza i wylacza timer co sprawdzy czy telefon nie jest zbyt dlugo w trybie pauzy
    /// </summary>
    internal class PauseModeTimerCmd : IPhoneStateCtrlCmd
    {
        /// <summary>
        /// Defaults to true from the constructor, so a caller only sets it to turn the timer off.
        /// </summary>
        private bool timerOn;
        private IPhoneStateControllerElement cFacade = null;
        private bool isDone = false;
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="cFacade">Referencja do fasady</param>

        public PauseModeTimerCmd(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                TimerOn = true;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }
        public bool TimerOn
        {
            get { return timerOn; }
            set { timerOn = value; }
        }
        #region IPhoneStateCtrlCmd Members

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            // The flag is passed through as it is; true starts the pause timer and false stops it.
            controller.PauseModeTimer(TimerOn);
            isDone = true;
        }

        #endregion

        #region ICommand Members

        public bool Execute()
        {
            cFacade.ServePhoneStateController(this);
            return isDone;
        }
        #endregion
    }

    /// <summary>
    /// Komenda powiadamiania kotrolera PhoneStateController o wybraniu numer kontaktu do wybierania 
    /// </summary>
    internal class ContactPhoneSelectedCmd : IPhoneStateCtrlCmd
    {
        /// <summary>
        ///  Login odniesienie do fasady 
        /// </summary>
        private IPhoneStateControllerElement cFacade = null;
        /// <summary>
        ///  Login wskaznik czy komenda zostala zakonczona
        /// </summary>
        private bool isDone = false;
        /// <summary>
        /// If this is null, the visit does nothing and Execute returns false.
        /// </summary>
        private Contact contactPhone;

        /// <summary>
        /// Konstruktor komendy
        /// </summary>
        /// <param name="cFacade">fasada interfejsu IPhoneStateControllerElement</param>
        public ContactPhoneSelectedCmd(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }
        public Contact ContactPhone
        {
            get { return contactPhone; }
            set { contactPhone = value; }
        }  
        #region IPhoneStateCtrlCmd Members
        /// <summary>
        /// Odwiedzenie kontrolera stanu
        /// </summary>
        /// <param name="controller">kontroler stanu</param>
        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            // A missing contact is skipped silently rather than rejected.
            if (ContactPhone != null)
            {
                //wywolanie metody
                controller.ContactPhoneSelection(ContactPhone);
                isDone = true;
            }
        }

        #endregion
         #region ICommand Members

        /// <summary>
        /// Dzialanie wykonawcze komendy
        /// </summary>
        /// <returns>Wskaznik czy komenda zostala zakonczona</returns>
        public bool Execute()
        {
            cFacade.ServePhoneStateController(this);
            return isDone;
        }
        #endregion
    }

    /// <summary>
    /// Komenda obsługująca powiadomienie kotrolera PhoneStateController o zdjęciu lub odłożeniu słuchawki.
    /// </summary>
    internal class PickUpDownHandsetCmd : IPhoneStateCtrlCmd
    {
        /// <summary>
        ///  Login odniesienie do fasady 
        /// </summary>
        private IPhoneStateControllerElement cFacade = null;
        /// <summary>
        ///  Login wskaznik czy komenda zostala zakonczona
        /// </summary>
        private bool isDone = false;
        /// <summary>
        /// Defaults to false (handset down) unless PickUp is set before Execute.
        /// </summary>
        private bool pickUp;

        /// <summary>
        /// Konstruktor komendy
        /// </summary>
        /// <param name="cFacade">fasada interfejsu IPhoneStateControllerElement</param>
        public PickUpDownHandsetCmd(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }
        #region IPhoneStateCtrlCmd Members
        /// <summary>
        /// Odwiedzenie kontrolera stanu
        /// </summary>
        /// <param name="controller">kontroler stanu</param>
        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            //wywolanie metody
            controller.HandsetUp(PickUp);
            // Always marked done; unlike ContactPhoneSelectedCmd, there is no precondition.
            isDone = true;
        }

        #endregion
       #region ICommand Members

        /// <summary>
        /// Dzialanie wykonawcze komendy
        /// </summary>
        /// <returns>Wskaznik czy komenda zostala zakonczona</returns>
        public bool Execute()
        {
            cFacade.ServePhoneStateController(this);
            return isDone;
        }
        #endregion
        /// <summary>
        /// Właściwość decyduje czy klawisz jest wciśnięty czy nie (zdjęty lub odłozony).
        /// Wartości będą zmieniana na przemian.
        /// </summary>
        public bool PickUp
        {
            get { return pickUp; }
            set { pickUp = value; }
        }
    }
}
