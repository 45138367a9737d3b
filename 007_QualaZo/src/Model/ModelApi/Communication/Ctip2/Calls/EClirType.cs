/*
 * Two CLIR kinds with implicit numbers: Restricted 0 and Hidden 1.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum EClirType
    {
        Restricted,
        Hidden
    }
}
