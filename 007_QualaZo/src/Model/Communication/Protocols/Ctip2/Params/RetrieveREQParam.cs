/*
 * Builds the Retrieve_REQ XML payload: CId, Id and CR become plain elements, while the nullable
 * SpkAuto and SpkOn flags are written through string proxies as presence-only elements.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
  [XmlRoot("Retrieve_REQ")]
  public class RetrieveREQParam : IParam
  {
    [XmlIgnore]
    public System.Nullable<bool> SpkAuto { get; set; }
    [XmlIgnore]
    public System.Nullable<bool> SpkOn { get; set; }

    private ushort cId;
    public ushort CId
    {
      get => this.cId;
      set => this.cId = value;
    }

    private string id;
    public string Id
    {
      get => this.id;
      set => this.id = value;
    }

    private string cr;
    public string CR
    {
      get => this.cr;
      set => this.cr = value;
    }

    [XmlElement("SpkAuto")]
    public string SpkAuto_Serialized
    {
      get
      {
        // True yields an empty string, so an empty SpkAuto element is written; false or unset
        // yields null, which omits the element.
        return this.SpkAuto.HasValue ? this.SpkAuto.Value ? string.Empty : null : null;
      }
      // XmlSerializer only includes read/write properties, so this setter exists but discards
      // incoming values.
      set
      {
      }
    }

    [XmlElement("SpkOn")]
    public string SpkOn_Serialized
    {
      get
      {
        // Same presence-only encoding as SpkAuto.
        return this.SpkOn.HasValue ? this.SpkOn.Value ? string.Empty : null : null;
      }
      set
      {
      }
    }
  }
}
