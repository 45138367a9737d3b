using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    /// <summary>
    /// Opisuje komendę usunięcia uczestnika konferencji.
    /// </summary>
    class RemovePartCmd : IConferCtrlCmd, IAbstractCommand
    {
        #region Properties

        /// <summary>
        /// Odpowiedź na żądanie wykonania komendy.
        /// </summary>
        public EventHandler<DataEventArgs<ICmdResult>> ResultHandler;

        /// <summary>
        /// Konferencja zawierająca uczestnika do usunięcia.
        /// </summary>
        private IConference conf;

        /// <summary>
        /// Zwraca konferencję zawierającą uczestnika do usunięcia.
        /// </summary>
        public IConference Conf
        {
            get
            {
                return conf;
            }
            set
            {
                conf = value;
            }
        }

        /// <summary>
        /// Uczestnik do usunięcia.
        /// </summary>
        private IConferencePart part;

        /// <summary>
        /// Zwraca uczestnika do usunięcia.
        /// </summary>
        public IConferencePart Part
        {
            get
            {
                return part;
            }
            set
            {
                part = value;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Fasada kontrolera konferencji.
        /// </summary>
        private IConferencesControllerElement cFacade = null;

        /// <summary>
        /// Flaga wykonania komendy.
        /// </summary>
        private bool isDone = false;

        #endregion

        #region Constructors/Distructors

        /// <summary>
        /// Tworzy instancję komendy usunięcia uczestnika konferencji.
        /// </summary>
        /// <param name="cFacade">Fasada kontrolera konferencji.</param>
        public RemovePartCmd(IConferencesControllerElement cFacade)
        {
            // A null facade is rejected at construction, so Execute can call it without checking.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion

        #region Interface IConferCtrlCmd
        /// <summary>
        /// Zastępuje wskazany kontroler wywołaniem pozwalającym kontrolerowi wykonać komendę.
        /// </summary>
        /// <param name="controller">Kontroler.</param>
        public void VisitConferencesController(IConferencesController controller)
        {
            // Only Conf is checked; Part and ResultHandler are passed on as they are, even when
            // null.
            if (Conf != null)
            {
                // ResultHandler is passed to the controller, which is what reports the reply, so
                // it must be assigned before Execute.
                controller.RemovePart(Conf, Part, ResultHandler);
                isDone = true;
            }
        }

        #endregion

        #region Interface IAbstractCommand
        /// <summary>
        /// Wykonuje komendę.
        /// </summary>
        /// <returns>Informuje czy komenda została wykonana poprawnie.</returns>
        public bool Execute()
        {
            // The flag is cleared on every run, so a missing Conf reports false even after an
            // earlier success.
            isDone = false;
            // The facade must call VisitConferencesController synchronously for the returned flag
            // to mean anything.
            cFacade.ServeConferencesController(this);
            return isDone;
        }

        #endregion
    }
}
