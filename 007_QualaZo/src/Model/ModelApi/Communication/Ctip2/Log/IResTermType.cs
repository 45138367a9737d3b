/*
 * Result holding one optional terminal type; null means none.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
    interface IResTermType
    {
        ETerminalType? Terminal { get; }
    }
}
