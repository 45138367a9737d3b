using System.Text;

namespace QualaZo.QualaZo_II.Tools
{
    public static class StringBuilderExt
    {
        /// <summary>
        /// Position of the first occurrence of value, or -1.
        /// </summary>
        public static int IndexOf(this StringBuilder sb, string value)
        {
            return sb.ToString().IndexOf(value, System.StringComparison.Ordinal);
        }
    }
}
