/*
 * Application state with an active call, a main and an auxiliary held call, and an optional
 * CallStates value.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;

namespace QualaZo.Model.Tracing
{
    public interface IAppStateItem
    {
        ICallItem ActiveConn { get; set; }
        ICallItem MainHoldedConn { get; set; }
        ICallItem AuxHoldedConn { get; set; }
        CallStates? AppState { get; set; }
    }
}
