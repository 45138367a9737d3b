/*
 * Exposes a single ChangeMarker string and is visible only inside this assembly.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IMarker
    {
        string ChangeMarker { get; }
    }
}
