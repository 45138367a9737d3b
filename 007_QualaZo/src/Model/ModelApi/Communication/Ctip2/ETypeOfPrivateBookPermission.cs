/*
 * Only 0 and 2 are named, so ReadAndWrite shares its number with the public book's ReadAndWrite.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ETypeOfPrivateBookPermission
    {
        NoAccess = 0,
        ReadAndWrite = 2
    }
}
