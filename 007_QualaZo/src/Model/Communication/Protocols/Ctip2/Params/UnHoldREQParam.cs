/*
 * Serializes to an XML "UnHold_REQ" root element carrying CId, Id, CR, the phone type and a nested
 * HoldedParam for the held side.
 */
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
  [XmlRoot("UnHold_REQ")]
  public class UnHoldREQParam : IParam
  {
    public ushort CId { get; set; }
    public string Id { get; set; }
    public string CR { get; set; }
    public EPhoneType PhoneType { get; set; }
    public HoldedParam Holded { get; set; }
  }
}
