using System;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    ///Controller import

    using QualaZo.Controller.Model;

    /// <summary>
    /// Opis komendy do bezpośredniego dodania previewera routingu.
    /// </summary>
    class AddRouteObserverCmd : ICtip2Cmd,IAbstractCommand
    {
        /// <summary>
        /// Obserwator routingu CTI-II do dodania wewnątrz CTIP
        /// </summary>
        private IRouteObserver routeObserver;

        /// <summary>
        /// Właściwość odpowiedzialna za przechowywanie instancji obserwatora routingu CTI-II.
        /// </summary>
        public IRouteObserver RouteObserver
        {
            get
            {
                return routeObserver;
            }
            set
            {
                routeObserver = value;
            }
        }
        
        /// <summary>
        /// Instrukcja zaimportowana w konstruktorze klasy
        /// </summary>
        private ICtip2ControllerElement cFacade = null;

        /// <summary>
        /// Stan wykonania komendy.
        /// </summary>
        private bool bDone = false;

        /// <summary>
        /// Tworzy instancję klasy AddRouteObserverCmd.
        /// </summary>
        /// <param name="cFacade">Element klasy AddRouteObserverCmd, będący przedstawieniem w warstwie komend części fasady właściwej klasie AddRouteObserverCmd.</param>
        public AddRouteObserverCmd(ICtip2ControllerElement cFacade)
        {
            // A null facade is rejected at construction, so Execute never has to check it.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                // Starts with no observer, so Execute does nothing until RouteObserver is set.
                RouteObserver = null;
            } 
            else
            {
                throw new ArgumentNullException(); 
            }
        }

        /// <summary>
        /// Metoda używana w celu wykonania instrukcji CTI-II wewnątrz przekazanej instancji.
        /// </summary>
        /// <param name="controler">Instancja będąca obiektem docelowym odbioru instrukcji CTI-II.</param>
        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            controler.AddRouteObserver(RouteObserver);
            // Set after AddRouteObserver returns, so an exception from the controller leaves the
            // command marked as not done.
            bDone = true;
        }

        /// <summary>
        /// Metoda wykonująca zadane działanie kontrolera w momencie wywołania komendy. Dodaje obserwatora routingu jeżeli ten istnieje.
        /// </summary>
        /// <returns>Wartość zgłaszająca stan wykonania komendy, true jest zwracana gdy próba dodania obserwatora powiodła się.</returns>
        public bool Execute()
        {
            // With no observer set the facade is never called and the command reports false.
            if(RouteObserver != null)
            {
                cFacade.ServeCtip2Controller(this);
            }
            // bDone is never cleared, so once the command has succeeded, later calls report true
            // even when nothing is added.
            return bDone;
        }
    }
}
