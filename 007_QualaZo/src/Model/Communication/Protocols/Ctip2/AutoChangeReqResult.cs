/*
 * Wraps one ETypeOfSync value, set through the internal constructor and writable afterwards
 * through the public property.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class AutoChangeReqResult
    {
        internal AutoChangeReqResult(ETypeOfSync synctype)
        {
            SyncType = synctype;
        }
        public ETypeOfSync SyncType { get; set; }
    }
}
