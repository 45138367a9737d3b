/*
 * Seven contact kinds numbered 0 to 6, with Subscriber as the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ContactType
    {
        Subscriber,
        Group,
        Dph,
        Audio,
        RelSns,
        ShortNum,
        VoiceMail
    }
}
