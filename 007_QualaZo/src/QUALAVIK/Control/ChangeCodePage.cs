/*
 * Converts between .NET strings and raw bytes using code page 852: one overload decodes a byte
 * array to text, the other encodes text to bytes.
 */
using System;
using System.Text;

namespace QualaZo.QUALAVIK.Control
{
    class ChangeCodePage
    {
        public static String EncodeIBMLat2(byte[] buffer)
        {
            Encoding NewEncoder = Encoding.GetEncoding(852);
            return NewEncoder.GetString(buffer);
        }
        public static byte[] EncodeIBMLat2(String str)
        {
            Encoding NewEncoder = Encoding.GetEncoding(852);
            return NewEncoder.GetBytes(str);
        }
    }
}
