/*
 * Three conference roles numbered 0 to 2. User is 0, so it is the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{
    public enum ConferenceRole
    {
        User,
        PrivilegedUser,
        Supervisor
    }
}
