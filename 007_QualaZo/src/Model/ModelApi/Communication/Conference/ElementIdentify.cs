/*
 * Two element identities. Supervisor is 1 here but 2 in ConferenceRole.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{
    public enum ElementIdentify
    {
        Member,
        Supervisor
    }
}
