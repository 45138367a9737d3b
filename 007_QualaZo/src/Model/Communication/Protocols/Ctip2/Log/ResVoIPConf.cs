/*
 * Holds an IP string and a raw MAC string, with no parsing or checks.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Log
{
    internal class ResVoIPConf : IResVoIPConf
    {
        public string IP { get; set; }
        public string RawMAC { get; set; }
    }
}
