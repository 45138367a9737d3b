/*
 * One side of a call; terminal, number, group, comment and area code are read-only, while CLIR,
 * VIP, mobile, comment source and mute can be set.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public interface ISideInfo
    {
        ETerminalType? Terminal { get; }
        string Number { get; }
        string Group { get; }
        string Comment { get; }
        string AreaCode { get; }
        EClirType? ClirType { get; set; }
        bool VIP { get; set; }
        bool MobilePhone { get; set; }
        ECmtSource CmtSrc { get; set; }
        bool Muted { get; set; }
    }
}
