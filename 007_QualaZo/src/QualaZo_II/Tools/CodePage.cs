/*
 * Holds 65001, the Windows code page number for UTF-8.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public enum CodePage
    {
        UTF8 = 65001
    }
}
