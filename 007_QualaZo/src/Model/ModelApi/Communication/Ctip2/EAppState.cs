/*
 * Four application states. BRB is 0 here but 6 in ESubscriberState.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{

    public enum EAppState
    {
        BRB,
        BUSY,
        AVAILABLE,
        UNAVAILABLE
    }
}
