/*
 * Enums for whether an SMS number is internal or external and whether the SMS is normal or flash.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {
    public enum ETypeSMSNumber {
        Internal,
        External,
    }
    public enum ETypeOfSMS {
        Normal,
        Flash,
    }
}
