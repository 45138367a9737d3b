/*
 * Positive command result with no data of its own; both constructors defer to CmdResult, one of
 * them passing a cid.
 */
using QualaZo.Model.ModelApi.Communication;


namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results
{
    internal class CmdPositiveResult : CmdResult, ICmdPositiveResult
    {
        #region ctor
        internal CmdPositiveResult() : base() { }
        internal CmdPositiveResult(ushort cid) : base(cid) { }
        #endregion
    }
}
