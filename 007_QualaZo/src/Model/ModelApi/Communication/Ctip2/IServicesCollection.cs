/*
 * Groups the Acc, Dnd, Lock and four forwarding parameter objects with the protocol object id they
 * belong to.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IServicesCollection
    {
		AccParam Acc { get; }
		DndParam Dnd { get; }
		LockParam Lock { get; }
        FwdParam Fwd { get; }
        FwdAllParam FwdAll { get; }
        FwdNoAnswerParam FwdNoAnswer { get; }
        FwdOnBusyParam FwdOnBusy { get; }
        IProtocolObjectId Id { get; }
    }
}
