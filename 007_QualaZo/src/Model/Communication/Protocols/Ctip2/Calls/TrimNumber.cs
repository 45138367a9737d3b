/*
 * Strips every trailing '#' from a number and returns null for null or empty input, so "123##"
 * becomes "123".
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Calls
{
    internal static class TrimNumber
    {
        internal static string make(string number)
        {
            string strNumber = null;
            if (!string.IsNullOrEmpty(number))
            {
                strNumber = number.TrimEnd(new char[] { '#' });
            }
            return strNumber;
        }
    }
}
