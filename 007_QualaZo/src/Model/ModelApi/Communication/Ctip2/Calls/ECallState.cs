/*
 * Call states numbered from 0 in declaration order, so MAKE_CALL is 0, CONNECT is 8 and
 * UNRESERVE_ST is 19; inserting a member shifts every later number.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ECallState
    {
        MAKE_CALL = 0,
        ECHO,
        NEW_CALL,
        NEW_OC,
        HOLD_ON,
        HOLD_REJECT,
        PROCEEDING,
        ALERTING,
        CONNECT,
        DISCONNECT,
        RELEASE,
        THREE_PTY,
        TRANSFERED,
        PARKON,
        END_CALL,
        EV_HOLD_RES,
        _3PTY,
        PARK_ST,
        RESERVE_ST,
        UNRESERVE_ST
    }
}
