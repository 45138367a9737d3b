namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    using Model.Communication.Protocols.Ctip2.Params.SetInerParams;
    using Model.ModelApi.Communication.Ctip2;

    /// <summary>
    /// Serwis forwardu przy braku odpowiedzi.
    /// </summary>
    internal class ServiceFwdNoAnswer : IService
    {
        /// <summary>
        /// Gets or sets Informacja serwisowa.
        /// </summary>
        public FwdNoAnswerParam FwdNoAnswer { get; set; }

        /// <summary>
        /// Sposób serwisowania GM_Event
        /// </summary>
        /// <param name="handler">Obsługa serwisu.</param>
        public void DrawOut(IServiceHandler handler)
        {
            handler.DoOnFwdNoAnswerServise(this.FwdNoAnswer);
        }
    }
}
