/*
 * Priorities ordered VERYLOW 0 to HIGH 3, so numeric comparison follows the order of levels.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public enum EPriorityLevel
    {
        VERYLOW,
        LOW,
        MEDIUM,
        HIGH
    }
}
