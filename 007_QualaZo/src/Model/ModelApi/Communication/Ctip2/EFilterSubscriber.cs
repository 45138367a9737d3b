/*
 * Three subscriber filter keys, 0 to 2, with COMMENT as the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{

    public enum EFilterSubscriber
    {
        COMMENT,
        NUMBER,
        ID
    }
}
