/*
 * Participant acoustic modes 0 to 2, numbered the same as ElementAcoustics.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ECPAcoustic
    {
        Normal,
        Mute,
        Hold
    }
}
