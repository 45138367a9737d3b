/*
 * Phone kinds 0 to 2. An unset value reads as UNKNOWN.
 */
namespace QualaZo.Model.ModelApi.Communication
{
    public enum PhoneType
    {
        UNKNOWN = 0,
        ANALOG_PHONE = 1,
        SYSTEM_PHONE = 2
    }
}
