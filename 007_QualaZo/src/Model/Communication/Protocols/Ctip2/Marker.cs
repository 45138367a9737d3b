/*
 * Holds the change marker string for IMarker; it is null until something sets it.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class Marker : IMarker
    {
        #region Implementation of IMarker

        public string ChangeMarker { get; set; }

        #endregion IMarker

    }
}
