/*
 * Read-only registration data: string identifiers and comment, an int input channel and an
 * ELineParamState.
 */
using QualaZo.Model.CallsState;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    interface IRegisterInfo
    {
        string ExtNo { get; }
        string Id { get; }
        string Comment { get; }
        string ObjectNum { get; }
        int ChannelIn { get; }
        ELineParamState State { get; }
    }
}
