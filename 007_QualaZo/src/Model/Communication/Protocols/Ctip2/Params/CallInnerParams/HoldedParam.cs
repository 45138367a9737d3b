/*
 * Carries an Id and CR pair as a plain settable data object.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams
{
    public class HoldedParam
    {
        public string Id { get; set; }
        public string CR { get; set; }
    }
}
