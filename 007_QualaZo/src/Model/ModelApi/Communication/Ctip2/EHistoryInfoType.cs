/*
 * Four history info kinds numbered 0 to 3. Forward is the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EHistoryInfoType
    {
        Forward,
        Transfer,
        Suspend,
        Intercept
    }
}
