/*
 * Three conference types numbered 0 to 2, with Private as the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EConfType
    {
        Private,
        Group,
        Room
    }
}
