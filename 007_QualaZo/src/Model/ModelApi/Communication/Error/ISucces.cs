/*
 * Declares ToString on the interface; object.ToString satisfies it in any class.
 */
namespace QualaZo.Model.ModelApi.Communication.Error
{
    public interface ISucces
    {
        string ToString();
    }
}
