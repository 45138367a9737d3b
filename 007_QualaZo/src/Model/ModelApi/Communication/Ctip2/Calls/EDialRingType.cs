/*
 * Ring kinds numbered implicitly from Normal 0 to LoudSpeaking 5.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum EDialRingType
    {
        Normal,
        Urgent,
        Dispatcher,
        Alarm,
        Listen,
        LoudSpeaking
    }
}
