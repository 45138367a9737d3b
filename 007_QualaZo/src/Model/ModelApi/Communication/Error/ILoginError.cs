/*
 * Login error combining ICmdError and IError with a licence type string.
 */
namespace QualaZo.Model.ModelApi.Communication.Error
{
    interface ILoginError : ICmdError,IError
    {
        string LicType { get; }
    }
}
