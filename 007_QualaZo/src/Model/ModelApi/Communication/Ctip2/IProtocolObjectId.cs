/*
 * A string Id plus an IsNullEmpty flag for testing it.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IProtocolObjectId
    {
        string Id { get; }
        bool IsNullEmpty { get; }
    }
}
