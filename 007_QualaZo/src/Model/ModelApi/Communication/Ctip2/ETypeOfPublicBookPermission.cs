/*
 * Three levels 0 to 2, with NoAccess as the default. OnlyRead shares the number 1 with the
 * internal book's OnlyRead.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ETypeOfPublicBookPermission
    {
        NoAccess,
        OnlyRead,
        ReadAndWrite
    }
}
