/*
 * Sends a direct ring request to the sound-effects controller through a visitor round trip.
 * Execute clears the done flag and asks the content facade to serve this command. If the facade
 * calls back VisitSfxController, that method rings with the current TermState and
 * IsTestModeEnabled and sets the flag. Execute returns the flag, so both properties must be set
 * before calling it.
 */
using System;

namespace QualaZo.Controller.Model.SfxController
{
    class DirectBellCmd : ISfxCmd
    {
        #region Variables

        IContentFacade facade;
        bool done;

        #endregion

        #region Properties

        /// <summary>
        /// Value inicjalizujący ustawienie na żądaną wartość 
        /// </summary>
        public ERingType TermState { get; set; }

        /// <summary>
        /// Wartość oznaczająca czy tryb testu dzwonka jest włączony.
        /// </summary>
        public bool IsTestModeEnabled { get; set; }

        #endregion

        #region Ctor

        public DirectBellCmd(IContentFacade cFacade)
        {
            TermState = ERingType.NONE;
            IsTestModeEnabled = false;
            if (cFacade != null)
            {
                facade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion

        #region Interface implementation - ISfxCmd

        public void VisitSfxController(ISfxController controller)
        {
            controller.DirectRing(TermState, IsTestModeEnabled);
            done = true;
        }

        #endregion

        #region Interface implementation - IAbstractCommand

        public bool Execute()
        {
            // Clearing the flag first means a reused instance reports true only when the callback
            // runs during this call.
            done = false;
            facade.ServeSfxController(this);
            return done;
        }

        #endregion
    }
}
