#region using

using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

#endregion

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    /// <summary>
    /// Serwis DND.
    /// </summary>
    class ServiceDnd : ModelApi.Communication.Ctip2.IService
    {

        #region field
        /// <summary>
        /// Parametry użyte do ustawienia serwisu.
        /// </summary>
        private DndParam dnd;
        #endregion

        #region  properties
        /// <summary>
        /// Gets or sets Informacja serwisowa.
        /// </summary>
        public DndParam Dnd
        {
            get { return this.dnd; }
            set { this.dnd = value; }
        }
        #endregion

        /// <summary>
        /// Sposób serwisowania GM_Event
        /// </summary>
        /// <param name="handler">Obsługa serwisu.</param>
        public void DrawOut(IServiceHandler handler)
        {
            // Forwards the do-not-disturb settings to the handler's matching callback; a null Dnd
            // is passed on unchanged.
            handler.DoOnDndServise(this.Dnd);
        }

    }
}
