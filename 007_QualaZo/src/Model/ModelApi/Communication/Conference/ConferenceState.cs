/*
 * Two conference states with Active at 0, the reverse of EConfState's order.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{

    public enum ConferenceState
    {
        Active,
        Idle
    }
}
