/*
 * Converts bytes to strings and strings to bytes using the encoding named in the static
 * EncodingType. It falls back to code page 852 when the name is empty or null, or when lookup by
 * name throws. Both overloads select the encoding the same way. EncodingType is a shared static,
 * so setting it changes every later conversion in the process.
 */
using System.Text;



namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// zmiana kodowania w Systemie
    /// </summary>
    internal class ChangeCodePage
    {
        #region Public interface

        /// <summary>
        /// konwert bajty na na string z odpowiednim kodowaniem
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string EncodeIBMLat2(byte[] buffer)
        {
            Encoding encoding;
            if (string.IsNullOrEmpty(EncodingType))
            {
                encoding = System.Text.Encoding.GetEncoding(852);
            }
            else
            {
                try
                {
                    // The name is lowercased before lookup. For example, "UTF-8" becomes "utf-8"
                    // and resolves to UTF-8. An unknown name makes GetEncoding throw, and the
                    // catch below falls back to 852.
                    encoding = System.Text.Encoding.GetEncoding((EncodingType.ToLower()));

                }
                catch
                {
                    encoding = Encoding.GetEncoding(852);
                }
            }
            return encoding.GetString(buffer);
        }

        /// <summary>
        /// konwert string na bajty z odpowiednim kodowaniem
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] EncodeIBMLat2(string str)
        {
            Encoding encoding;
            if (string.IsNullOrEmpty(EncodingType))
            {
                encoding = System.Text.Encoding.GetEncoding(852);
            }
            else
            {
                try
                {
                    encoding = System.Text.Encoding.GetEncoding((EncodingType.ToLower()));

                }
                catch
                {
                    encoding = Encoding.GetEncoding(852);
                }
            }

            // Characters that the chosen encoding cannot represent go through that encoding's
            // fallback instead of raising an error.
            return encoding.GetBytes(str);

        }
        #endregion

        /// <summary>
        /// Public and mutable, defaulting to empty, which means code page 852 until something sets
        /// it.
        /// </summary>
        public static string EncodingType = string.Empty;
    }
}
