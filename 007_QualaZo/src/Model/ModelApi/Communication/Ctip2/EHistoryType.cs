/*
 * Five history entry kinds, 0 to 4, with OutCall as the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{

    public enum EHistoryType
    {
        OutCall,
        InCall,
        MissedCall,
        ReceivedBySomeone,
        VoiceMail
    }
}
