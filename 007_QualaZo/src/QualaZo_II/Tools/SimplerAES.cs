/*
 * Encrypts and decrypts strings with RijndaelManaged using the class's static key and IV. Text
 * becomes UTF-8 bytes and ciphertext becomes Base64, so Serialization can store it as a plain text
 * file. Each instance builds its encryptor and decryptor once, in the constructor.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace QualaZo.QualaZo_II.Tools
{
    public class SimplerAES
    {
        private ICryptoTransform encryptor, decryptor;
        private UTF8Encoding encoder;
        // placeholder key (32 bytes)
        private static byte[] key = new byte[32];
        // placeholder initialization vector (16 bytes)
        private static byte[] vector = new byte[16];

        public SimplerAES()
        {
            RijndaelManaged rm = new RijndaelManaged();
            encryptor = rm.CreateEncryptor(key, vector);
            decryptor = rm.CreateDecryptor(key, vector);
            encoder = new UTF8Encoding();
        }

        public string Encrypt(string unencrypted)
        {
            return Convert.ToBase64String(Encrypt(encoder.GetBytes(unencrypted)));
        }

        /// <summary>
        /// Input that is not Base64, or ciphertext with bad padding, throws here. Serialization
        /// catches this and moves on to its next read attempt.
        /// </summary>
        public string Decrypt(string encrypted)
        {
            return encoder.GetString(Decrypt(Convert.FromBase64String(encrypted)));
        }

        public byte[] Encrypt(byte[] buffer)
        {
            return Transform(buffer, encryptor);
        }

        public byte[] Decrypt(byte[] buffer)
        {
            return Transform(buffer, decryptor);
        }

        /// <summary>
        /// Disposing the CryptoStream flushes the final padded block into the MemoryStream. ToArray
        /// must therefore come after the using block, and it still works on the closed stream.
        /// </summary>
        protected byte[] Transform(byte[] buffer, ICryptoTransform transform)
        {
            MemoryStream stream = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                cs.Write(buffer, 0, buffer.Length);
            }
            return stream.ToArray();
        }

    }
}
