namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    using Model.Communication.Protocols.Ctip2.Params.SetInerParams;
    using Model.ModelApi.Communication.Ctip2;

    /// <summary>
    /// Serwis forwardu przy zajętości.
    /// </summary>
    internal class ServiceFwdOnBusy : IService
    {
        /// <summary>
        /// Gets or sets Informacja serwisowa.
        /// </summary>
        public FwdOnBusyParam FwdOnBusy { get; set; }

        /// <summary>
        /// Sposób serwisowania GM_Event
        /// </summary>
        /// <param name="handler">Obsługa serwisu.</param>
        public void DrawOut(IServiceHandler handler)
        {
            handler.DoFwdOnBusyServise(this.FwdOnBusy);
        }
    }
}
