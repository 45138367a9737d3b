/*
 * Holds one line registration's fields behind IRegisterInfo as plain settable properties, with no
 * validation or change notification.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
namespace QualaZo.Model.CallsState
{
  internal class RegisterInfo : IRegisterInfo
  {
    public string ExtNo { get; set; }
    public string Id { get; set; }
    public string Comment { get; set; }
    public int ChannelIn { get; set; }
    public string ObjectNum { get; set; }
    public ELineParamState State { get; set; }
  }
}
