/*
 * Adds int main and sub version numbers to a server info part.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    interface IVersionCTIP2 : IServerInfoPart
    {
        int Main { get; }
        int Sub { get; }
    }
}
