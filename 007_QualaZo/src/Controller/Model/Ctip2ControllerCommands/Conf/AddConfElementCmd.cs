using System;
using QualaZo.Model.ModelApi.Communication;


using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;



namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    ///Controller imports
    using QualaZo.Controller.Model;
    using QualaZo.Model.ModelApi.Communication.Ctip2;

    /// <summary>
    /// Opis komendy typu CONF ADD.
    /// </summary>
    class AddConfElementCmd : Ctip2AsynCmd, IAddConfElementCmd
    {
        /// <summary>
        /// Zdarzenie informujące o otrzymaniu odpowiedzi.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<AddConfElementCmd, ICmdResult>> OnResult;

        /// <summary>
        /// Zdarzenie informujące o upłynięciu czasu timeout przed przyjściem odpowiedzi.
        /// </summary>
        public event EventHandler<DataEventArgs<AddConfElementCmd>> OnTimeOut;

        /// <summary>
        /// Parametr komendy CONF ADD.
        /// </summary>
        private ConfAddParam param;

        /// <summary>
        /// Ustawia parametr komendy CONF ADD na ConfAddParam.
        /// </summary>
        public ConfAddParam Param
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
        /// Tworzy instancję klasy AddConfElementCmd
        /// </summary>
        /// <param name="cFacade">Element klasy AddConfElementCmd, będący przedstawieniem w warstwie komend części fasady właściwej klasie AddConfElementCmd.</param>
        /// <param name="cidController">Informuje o identyfikatorze kolejnej tworzonej komendy.</param>
        public AddConfElementCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            
        }

        /// <summary>
        /// Metoda używana w celu wykonania instrukcji CTI-II wewnątrz przekazanej instancji.
        /// </summary>
        /// <param name="controller">Instancja będąca obiektem docelowym odbioru instrukcji CTI-II.</param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a parameter the ADD request is not sent and isDone keeps its previous value.
            if(Param != null)
            {
                // The command's identifier is written into the parameter so the reply to CONF ADD
                // can be matched to this command; CId must already be assigned.
                Param.CId = CId.Value;
                // The same parameter type goes with an explicit ADD type, so the command kind is
                // chosen here and not by the parameter.
                controller.PerformConfCmd(Param, EConfCommandTypes.ADD);
                isDone = true;
            }
        }

        /// <summary>
        /// Metoda wykonująca zdefiniowane w klasie działanie na odpowiedzi.
        /// </summary>
        /// <param name="result"> Odpowiedź, do weryfikacji.</param>
        protected override void DoOnResult(ICmdResult result)
        {
            // Without subscribers the result is dropped.
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<AddConfElementCmd, ICmdResult>(this, result));
            }
        }

        /// <summary>
        /// Metoda wykonująca zdefiniowane w klasie działanie po upłynięciu czasu oczekiwania.
        /// </summary>
        protected override void DoOnTimeOut()
        {
            // Without subscribers the timeout is dropped.
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<AddConfElementCmd>(this));
            }
        }

        /// <summary>
        /// Metoda wykonująca zdefiniowane w klasie działania wywoływane razem z uruchomieniem komendy, zależne od połączonych z nią parametrów.
        /// </summary>
        /// <returns>Metoda zwraca true, gdy komenda poprawnie została wykonana, w przeciwnym wypadku zwraca false.</returns>
        protected override bool DoOnExecute()
        {
            // Relies on the facade visiting this command synchronously before isDone is read.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
    }
}
