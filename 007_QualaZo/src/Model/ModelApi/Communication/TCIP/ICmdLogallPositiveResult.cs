/*
 * Positive command result with three writable strings: central type, software version and CTIP
 * version.
 */
namespace QualaZo.Model.ModelApi.Communication.TCIP
{
    interface ICmdLogallPositiveResult : ICmdPositiveResult
    {
        string CentralType { get; set; }
        string SoftVersion { get; set; }
        string CTIPVersion { get; set; }
    }
}
