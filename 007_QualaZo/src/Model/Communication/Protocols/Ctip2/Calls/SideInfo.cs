/*
 * Describes one side of a call through ISideInfo: its number, terminal type, comment, group, area
 * code, CLIR type and several flags.
 */
using System.ComponentModel;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
namespace QualaZo.Model.Communication.Protocols.Ctip2.Calls
{
  internal class SideInfo : ISideInfo
  {
    private string pNumber;
    /// <summary>
    /// NotifyParentProperty on each member asks a property-grid style editor to refresh the owning
    /// property when this one changes.
    /// </summary>
    [NotifyParentProperty(true)]
    public ETerminalType? Terminal { get; set; }
    [NotifyParentProperty(true)]
    public string Number
    {
      // The number is stored exactly as assigned and passed through TrimNumber.make on each read,
      // so reads return make's result, not the raw value.
      get { return TrimNumber.make(pNumber); }
      set
      {
        if (value != pNumber)
        {
          pNumber = value;
        }
      }
    }
    [NotifyParentProperty(true)]
    public string Comment { get; set; }
    [NotifyParentProperty(true)]
    public string Group { get; set; }
    [NotifyParentProperty(true)]
    public string AreaCode { get; set; }
    [NotifyParentProperty(true)]
    public EClirType? ClirType { get; set; }
    [NotifyParentProperty(true)]
    public bool VIP { get; set; }
    [NotifyParentProperty(true)]
    public bool MobilePhone { get; set; }
    [NotifyParentProperty(true)]
    public ECmtSource CmtSrc { get; set; }
    [NotifyParentProperty(true)]
    public bool Muted { get; set; }
  }
}
