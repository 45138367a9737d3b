/*
 * Has a single member, so VoIP, value 0, is also the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EVoIPAppType
    {
        VoIP
    }
}
