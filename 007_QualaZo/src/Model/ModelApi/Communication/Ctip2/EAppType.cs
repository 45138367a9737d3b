/*
 * Two application types. TouchCTI is 0 and so the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EAppType
    {
        TouchCTI,
        PhoneCTI
    }
}
