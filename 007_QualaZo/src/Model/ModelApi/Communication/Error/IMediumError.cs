/*
 * An IError that also carries a text message.
 */
namespace QualaZo.Model.ModelApi.Communication.Error
{
    public interface IMediumError : IError
    {
        string Message { get; }
    }
}
