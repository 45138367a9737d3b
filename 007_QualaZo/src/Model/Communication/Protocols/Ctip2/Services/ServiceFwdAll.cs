namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    using Model.Communication.Protocols.Ctip2.Params.SetInerParams;
    using Model.ModelApi.Communication.Ctip2;

    /// <summary>
    /// Serwis forwarrdu.
    /// </summary>
    internal class ServiceFwdAll : IService
    {
        /// <summary>
        /// Parametry użyte do ustawienia serwisu.
        /// </summary>
        private FwdAllParam fwdAll;

        /// <summary>
        /// Gets or sets Informacja serwisowa.
        /// </summary>
        public FwdAllParam FwdAll
        {
            get
            {
                return this.fwdAll;
            }

            set
            {
                this.fwdAll = value;
            }
        }

        /// <summary>
        /// Sposób serwisowania GM_Event
        /// </summary>
        /// <param name="handler">Obsługa serwisu.</param>
        public void DrawOut(IServiceHandler handler)
        {
            // Forwards the all-calls forwarding settings to the handler's matching callback; a
            // null FwdAll is passed on unchanged.
            handler.DoFwdAllServise(this.FwdAll);
        }
    }
}
