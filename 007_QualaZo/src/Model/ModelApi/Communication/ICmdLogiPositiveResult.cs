/*
 * Positive result that adds settable licence type, central type, software version, CTIP version
 * and phone type.
 */
namespace QualaZo.Model.ModelApi.Communication {
    public interface ICmdLogiPositiveResult : ICmdPositiveResult, ICmdResult {
        LicType LicenceType { get; set; }
        string CentralType { get; set; }
        string SoftVersion { get; set; }
        string CTIPVersion { get; set; }
        PhoneType PhoneType { get; set; }
    }
}
