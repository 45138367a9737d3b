/*
 * Values start at 1, so zero, the value of any unset field, has no name.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ETypeOfInternalBookPermission
    {
        OnlyRead = 1,
        WritePhone = 2,
        WritePhoneAndGroup = 3
    }
}
