/*
 * Three conference states with Idle at 0, unlike ConferenceState, where Idle is 1.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EConfState
    {
        Idle,
        Active,
        eStatus_Finished
    }
}
