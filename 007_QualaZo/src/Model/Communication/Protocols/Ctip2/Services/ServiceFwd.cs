namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    using Model.Communication.Protocols.Ctip2.Params.SetInerParams;
    using Model.ModelApi.Communication.Ctip2;

    /// <summary>
    /// Serwis forwardu
    /// </summary>
    internal class ServiceFwd : IService
    {
        /// <summary>
        /// Parametry użyte do ustawienia serwisu.
        /// </summary>
        private FwdParam fwd;

        /// <summary>
        /// Sposób serwisowania GM_Event
        /// </summary>
        /// <param name="handler">Obsługa serwisu.</param>
        public void DrawOut(IServiceHandler handler)
        {
            // The handler receives whatever the parser stored, including a param whose fields were
            // never filled.
            handler.DoOnFwdServise(this.Fwd);
        }

        /// <summary>
        /// Gets or sets Informacja serwisowa.
        /// </summary>
        public FwdParam Fwd
        {
            get
            {
                return this.fwd;
            }

            set
            {
                this.fwd = value;
            }
        }
    }
}
