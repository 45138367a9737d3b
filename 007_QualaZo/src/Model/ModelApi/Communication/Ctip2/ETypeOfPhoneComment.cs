/*
 * Eight comment types. Mobile is 1 and MobilePhone is 7, two distinct values.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ETypeOfPhoneComment
    {
        Custom,
        Mobile,
        Work,
        Home,
        Main,
        WorkFax,
        HomeFax,
        MobilePhone
    }
}
