/*
 * Serializes to an XML "Record" root element carrying a CId and the recording state for it.
 */
using System.Xml.Serialization;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
  [XmlRoot("Record")]
  public class RecordingParam : IParam
  {
    public ushort CId { get; set; }
    public ERecordingState State { get; set; }
  }
}
