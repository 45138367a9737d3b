/*
 * Three license levels. None is 0 and therefore the default.
 */
namespace QualaZo.Model.ModelApi.Communication
{
    public enum LicType
    {
        None = 0,
        Standard = 1,
        Plus = 2
    }
}
