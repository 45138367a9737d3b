/*
 * Lists the states a call can take, covering incoming and outgoing setup, connected, held, parked,
 * suspended, three-party, ended and error states; values count from 0 in declared order.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public enum CallStates
    {
        Connected,
        Incomming,
        Incomming_OC,
        HandsetDown,
        HandsetUp,
        OutgoingRequest,
        Outgoing_Procceding,
        Outgoing_Alerting,
        EndCall,
        EndParkedCall,
        Parked,
        Error,
        DisconnectError,
        HoldOn,
        HoldRes,
        Suspended_Called,
        Suspended_Call,
        _3PTY,
        HandsetUpRequest
    }
}
