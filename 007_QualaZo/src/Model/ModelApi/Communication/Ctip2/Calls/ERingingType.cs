/*
 * Ringing kinds numbered from RING 0 through CONF 6.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ERingingType
    {
        RING = 0,
        CW,
        OC,
        GR,
        BUSY,
        FWD,
        CONF
    }
}
