/*
 * Nine states 0 to 8. The default is FREE, not UNKNOWN, which is 8.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ESubscriberState
    {
        FREE, BUSY, OFF, RING, CALL, SLEEP, BRB, OUTOFORDER, UNKNOWN
    }
}
