/*
 * Phone kinds: Internal 0, Mobile 1, Landline 2.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public enum ContactPhoneType
    {
        Internal, Mobile, Landline
    }
}
