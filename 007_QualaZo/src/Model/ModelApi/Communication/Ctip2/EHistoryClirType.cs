/*
 * Two values only. IHistoryCall holds them nullable, so null is the only third state.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{

    public enum EHistoryClirType
    {
        Hidden,
        Restricted
    }
}
