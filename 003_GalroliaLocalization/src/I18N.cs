/*
 * Looks up translations in a gettext MO catalogue held in memory. Initialize keeps the byte array
 * and reads the header integers at offsets 8 to 24: the string count and the offsets of the
 * original table, the translation table and the hashing table. _ must come after Initialize;
 * before that it returns its input unchanged.
 */
using System;
using System.Text;


namespace Galrolia.Localization
{
    public class I18N
    {
        private static byte[] bytesMO = null;
        private static int iNumOfStrings = 0;
        private static int iOffsetOfTableOriginal = 0;
        private static int iOffsetOfTableTranslation = 0;
        private static int iSizeOfHashingTable = 0;
        private static int iOffsetOfHashingTable = 0;

        public static void Initialize(byte[] bytesMOFile)
        {
            // Only the first non-null array is kept, and later calls are ignored, so the catalogue
            // cannot be replaced at run time.
            if (bytesMO == null)
            {
                if (bytesMOFile != null)
                {
                    bytesMO = bytesMOFile;

                    iNumOfStrings = BitConverter.ToInt32(bytesMO, 8);
                    iOffsetOfTableOriginal = BitConverter.ToInt32(bytesMO, 12);
                    iOffsetOfTableTranslation = BitConverter.ToInt32(bytesMO, 16);
                    iSizeOfHashingTable = BitConverter.ToInt32(bytesMO, 20);
                    iOffsetOfHashingTable = BitConverter.ToInt32(bytesMO, 24);

                }
            }
        }

        public static bool IsInitialized()
        {
            return (bytesMO != null);
        }


        /// <summary>
        /// Scans every entry in turn and does not use the hashing table. Null, empty and unmatched
        /// strings come back unchanged.
        /// </summary>
        public static string _(string s)
        {
            string temp = s;

            if (s != null && bytesMO != null && (!s.Equals("")))
            {
                for (int i = 0; i < iNumOfStrings; i++)
                {
                    string orig = null;
                    // Each table entry is 8 bytes long: a length followed by an offset. For
                    // example, entry i = 2 with the original table at 28 reads its length at 44
                    // and its offset at 48.
                    int length = BitConverter.ToInt32(bytesMO, iOffsetOfTableOriginal + i * 8);
                    int offset = BitConverter.ToInt32(bytesMO, iOffsetOfTableOriginal + i * 8 + 4);
                    char[] origAsChars = new char[length]; 
                    for (int j = offset; j < offset + length; j++)
                    {
                        // Each byte becomes one char, so the key is compared byte by byte against
                        // the characters of s.
                        origAsChars[j - offset] = (char)bytesMO[j];
                    }

                    orig = new string(origAsChars);

                    // The scan goes on after a match, so if an original appears more than once,
                    // the last translation wins.
                    if (orig.Equals(s))
                    {
                        length = BitConverter.ToInt32(bytesMO, iOffsetOfTableTranslation + i * 8);
                        offset = BitConverter.ToInt32(bytesMO, iOffsetOfTableTranslation + i * 8 + 4);
                        byte[] origAsBytes = new byte[length];

                        for (int j = offset; j < offset + length; j++)
                        {
                            origAsBytes[j - offset] = bytesMO[j];
                        }

                        // The translation bytes are decoded as UTF-8, unlike the key.
                        temp = Encoding.UTF8.GetString(origAsBytes);
                    }
                }
            }

            return temp;
        }
    }
}
