/*
 * Terminal kinds numbered from Dph 0 to Voicemail 14, used by ISideInfo and IResTermType.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public enum ETerminalType
    {
        Dph = 0,
        Audio,
        SuboIP,
        Sub,
        SubISDN,
        CTS,
        CTSoIP,
        Sub_Link,
        TrnASS,
        TrGSM,
        TrnISDN_BRA,
        TrnISDN_PRA,
        TRNoIP,
        Trn_Link,
        Voicemail
    }
}
