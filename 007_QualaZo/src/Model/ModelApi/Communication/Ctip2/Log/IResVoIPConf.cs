/*
 * Result carrying an IP and a raw MAC, both as strings.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
    interface IResVoIPConf
    {
        string IP { get; }
        string RawMAC { get; }
    }
}
