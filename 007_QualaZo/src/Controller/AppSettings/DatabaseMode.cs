/*
 * Enumeration with two values, Local and Remote, for selecting the database mode.
 */
namespace QualaZo.Controller.AppSettings
{
    public enum DatabaseMode
    {
        Local,
        Remote
    }
}
