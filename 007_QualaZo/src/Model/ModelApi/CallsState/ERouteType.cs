/*
 * Whether a call route is internal or external; INTERNAL is zero.
 */
namespace QualaZo.Model.ModelApi.CallsState {
    public enum ERouteType{
        INTERNAL,
        EXTERNAL,
    }
}
