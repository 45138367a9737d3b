using System;
using QualaZo.Model.ModelApi.Communication;


using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    ///Imports core

    using QualaZo.Controller.Model;

    /// <summary>
    /// Opis komendy typu UNREGISTER.
    /// </summary>
    class UnregisterCmd : Ctip2AsynCmd, IUnregisterCmd
    {
        /// <summary>
        /// Zdarzenie informujące o otrzymaniu odpowiedzi.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<UnregisterCmd, ICmdResult>> OnResult;

        /// <summary>
        /// Zdarzenie informujące o upłynięciu czasu timeout przed przyjściem odpowiedzi.
        /// </summary>
        public event EventHandler<DataEventArgs<UnregisterCmd>> OnTimeOut;

        /// <summary>
        /// Parametr komendy UNREGISTER.
        /// </summary>
        private UnregisterParam param;

        /// <summary>
        /// Ustawia parametr komendy UNREGISTER na UnregisterParam.
        /// </summary>
        public UnregisterParam Param
        {
            get
            {
                return param;
            }
            set
            {
                param = value;
            }
        }

        /// <summary>
        /// Tworzy instancję klasy UnregisterCmd.
        /// </summary>
        /// <param name="cFacade">Element klasy UnregisterCmd, będący przedstawieniem w warstwie komend części fasady właściwej klasie UnregisterCmd.</param>
        /// <param name="cidController">Informuje o identyfikatorze kolejnej tworzonej komendy.</param>
        public UnregisterCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        /// <summary>
        /// Metoda używana w celu wykonania instrukcji CTI-II wewnątrz przekazanej instancji.
        /// </summary>
        /// <param name="controller">Instancja będąca obiektem docelowym odbioru instrukcji CTI-II.</param>
        /// <returns>Metoda nie zwraca żadnego argumentu.</returns>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a parameter nothing is sent and isDone keeps its previous value, so Execute
            // reports that value rather than success.
            if (Param != null)
            {
                // The command's own identifier is copied into the parameter so the reply from the
                // exchange can be matched back to this command; CId is read with .Value, so it
                // must have been assigned before the visit.
                Param.CId = CId.Value;
                controller.PerformCallCmd(param);
                // Set only after the call returns; if PerformCallCmd throws, the flag stays
                // unchanged.
                isDone = true;
            } 
        }

        /// <summary>
        /// Metoda wykonująca zdefiniowane w klasie działanie na ICmdResult.
        /// </summary>
        /// <param name="result"> Wynik którego dotyczy niniejsza komenda, do weryfikacji.</param>
        protected override void DoOnResult(ICmdResult result)
        {
            // A result with no subscribers is silently dropped.
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<UnregisterCmd, ICmdResult>(this, result));
            }
        }

        /// <summary>
        /// Metoda wykonująca zdefiniowane w klasie działania wywoływane razem z uruchomieniem komendy, zależne od połączonych z nią parametrów.
        /// </summary>
        /// <returns>Metoda zwraca true, gdy komenda poprawnie została wykonana, w przeciwnym wypadku zwraca false.</returns>
        protected override bool DoOnExecute()
        {
            // The facade is expected to call back into the visit method synchronously, because
            // isDone is read right after this returns.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        /// <summary>
        /// Metoda wykonująca zdefiniowane w klasie działanie po upłynięciu czasu oczekiwania.
        /// </summary>
        protected override void DoOnTimeOut()
        {
            // A timeout with no subscribers is silently dropped.
            if (OnTimeOut != null)
            {
                OnTimeOut(this,new DataEventArgs<UnregisterCmd>(this));
            }
        }
    }
}
