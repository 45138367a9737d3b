/*
 * Direction of a call, fixed at 0 for INCOMING and 1 for OUTGOING.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ECallDirection
    {
        INCOMING = 0,
        OUTGOING = 1
    }
}
