using QualaZo.Controller.Commands;


namespace QualaZo.Controller.ViewController.Commands
{
    ///Controller imports

    using Controller.Model;

    /// <summary>
    /// Opis komendy pokazującej okno about.
    /// </summary>
    class ShowAboutCmd : BaseCmd
    {
        /// <summary>
        /// Tworzy instancję klasy ShowAboutCmd.
        /// </summary>
        /// <param name="cFacade">Element klasy ShowAboutCmd, będący przedstawieniem w warstwie komend części fasady właściwej klasie ShowAboutCmd.</param>
        internal ShowAboutCmd(IContentFacade cFacade)
            : base(cFacade)
        {

        }
        /// <summary>
        /// Metoda wykonująca komendę.
        /// </summary>
        /// <returns>Metoda zwraca flagę informującą o stanie wykonania komendy.</returns>
        public override bool Execute()
        {
            ((IGuiControllerElement)facade).ServeAppController(this);
            // The done flag is expected to be set while the facade serves the command; the cast
            // throws if the facade is not an IGuiControllerElement.
            return done;
        }
    }
}
