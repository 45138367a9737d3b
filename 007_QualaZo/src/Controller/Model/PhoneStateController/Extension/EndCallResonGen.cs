/*
 * Chooses the release cause to send when a call is ended, based on the route's current call state.
 * New, parked and incoming-predicted setup calls get reject_call, and every other case ends
 * normally. Get is a stateless lookup. It falls back to normal for a null route, a null or
 * unlisted state, or any exception raised while reading the route.
 */
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Controller.Model.PhoneStateController.Extension
{
    /// <summary>
    /// Domyœlnie na podstawie stanu aktualnego, zwróci odpowiedni  powi¹zany z akcj¹ endCall
    /// </summary>
    internal static class EndCallResonGen
    {
        public static ERelCause Get(IRouteState state)
        {
            // This default is returned for a null route, a null State, or an exception caught
            // below. No branch assigns cause before a property read that might throw.
            ERelCause cause = ERelCause.normal;
            if (state != null)
            {
                try
                {
                    if (state != null && state.State != null)
                    {
                        switch (state.State.Value)
                        {
                                // A call still ringing in, or one that is parked, is refused
                                // rather than hung up.
                                case ECallState.NEW_CALL:
                                case ECallState.PARKON:
                                    {
                                        cause = ERelCause.reject_call;
                                        break;
                                    }
                                case ECallState.HOLD_ON:
                                case ECallState.HOLD_REJECT:
                                case ECallState.CONNECT:
                                    {
                                        cause = ERelCause.normal;
                                        break;
                                    }
                                case ECallState.MAKE_CALL:
                                case ECallState.THREE_PTY:
                                case ECallState.TRANSFERED:
                                    {
                                        // These states can occur in either direction, so the
                                        // predicted direction decides. For example, TRANSFERED
                                        // with PredictedDirection INCOMING gives reject_call,
                                        // while OUTGOING or a null direction gives normal.
                                        if (state.PredictedDirection != null && state.PredictedDirection.Value == ECallDirection.INCOMING)
                                        {
                                            cause = ERelCause.reject_call;
                                        }
                                        else
                                        {
                                            cause = ERelCause.normal;
                                        }
                                        break;
                                    }
                                case ECallState.ECHO:
                                case ECallState.PROCEEDING:
                                case ECallState.ALERTING:
                                case ECallState.DISCONNECT:
                                    {
                                        cause = ERelCause.normal;
                                        break;
                                    }
                                default:
                                    {
                                        cause = ERelCause.normal;
                                        break;
                                    }
                        }
                    }
                }
                catch
                {

                }
            }

            return cause;
        }
    }
}
