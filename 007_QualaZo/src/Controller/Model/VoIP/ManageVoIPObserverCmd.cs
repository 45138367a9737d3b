namespace QualaZo.Controller.Model.VoIP
{
    ///Controller imports

    using QualaZo.Controller.Model;

    /// <summary>
    /// Zarządza dodawaniem lub usuwaniem obserwatora zdarzeń VoIP.
    /// </summary>
    class ManageVoIPObserverCmd : VoIPCmd
    {
        /// <summary>
        /// Flaga określająca dodanie lub usunięcie obserwatora VoIP.
        /// </summary>
        private bool add;

        /// <summary>
        /// Określa flagę kontynuacji działania metody komendy.
        /// </summary>
        internal bool Add
        {
            get
            {
                return add;
            }
            set
            {
                add = value;
            }
        }

        /// <summary>
        /// Obserwator VoIP.
        /// </summary>
        private IVoIPObserver observer;

        /// <summary>
        /// Ustawia instancję obserwatora VoIP.
        /// </summary>
        internal IVoIPObserver Observer
        {
            get
            {
                return observer;
            }
            set
            {
                observer = value;
            }
        }

        /// <summary>
        /// Tworzy instancję komendy dodania lub usunięcia obserwatora.
        /// </summary>
        /// <param name="cFacade">Fasada właściwa tej klasie.</param>
        internal ManageVoIPObserverCmd(IContentFacade cFacade)
            : base(cFacade)
        {

        }

        /// <summary>
        /// Dodaje obserwatora VoIP przypisaną do kontrolera VoIP fasadę właściwej klasie.
        /// </summary>
        /// <param name="controller">Kontroler VoIP.</param>
        public override void VisitVoIPController(IVoIPController controller)
        {
            // Add decides the direction: true adds the observer and false removes it; the observer
            // is passed on without a null check.
            controller.ManageObserver(Add, Observer);
            // Set only after ManageObserver returns, so an exception leaves the command not done.
            done = true;
        }
    }
}
