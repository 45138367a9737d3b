/*
 * Login kinds: Subscriber 0 and KeyXML 1.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
    public enum LogType
    {
        Subscriber,
        KeyXML
    }
}
