/*
 * Acoustic modes 0 to 2, numbered like ECPAcoustic, so numeric casts between them match.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{

    public enum ElementAcoustics
    {
        Normal,
        Mute,
        Hold
    }
}
