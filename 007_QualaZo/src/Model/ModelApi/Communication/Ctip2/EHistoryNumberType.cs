/*
 * Four number kinds with Unknown at 0, so an unset value reads as Unknown.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{

    public enum EHistoryNumberType
    {
        Unknown,
        International,
        National,
        Subscriber
    }
}
