/*
 * A read-only phone entry with nullable fields. Its MobilePhone flag is separate from the
 * ETypeOfPhoneComment values.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IPhone
    {
        uint? PhoneId { get; }
        string Number { get; }
        ETypeOfPhoneComment? CmtType { get; }
        string Comment { get; }
        string ServiceId { get; }
        bool? MobilePhone { get; }
        bool? CLIR { get; }
        bool? DefaultNo { get; }

    }
}
