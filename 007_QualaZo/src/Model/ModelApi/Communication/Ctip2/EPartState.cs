/*
 * Part states 0 to 12. Up to NoChannel (9) they match ElementState's numbers; after that the names
 * differ, with 10 being NotAdded here.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EPartState
    {
        New,
        Dial,
        Connect,
        Busy,
        Reject,
        NoAnswer,
        TpxD,
        InvNumber,
        Service,
        NoChannel,
        NotAdded,
        Normal,
        Remove
    }
}
