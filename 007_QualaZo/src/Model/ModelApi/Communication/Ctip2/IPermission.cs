/*
 * Three book permission levels. Unlike most fields here, they are not nullable.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IPermission
    {
        ETypeOfPublicBookPermission PublicBook { get; }
        ETypeOfInternalBookPermission InternalBook { get; }
        ETypeOfPrivateBookPermission PrivateBook { get; }
    }
}
