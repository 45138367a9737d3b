/*
 * Stores an optional terminal type for IResTermType; the nullable property stays null until a
 * value is assigned.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Log
{
    class ResTermType : IResTermType
    {
        #region Implementation of IResTermType

        public ETerminalType? Terminal { get; set; }

        #endregion IResTermType
    }
}
