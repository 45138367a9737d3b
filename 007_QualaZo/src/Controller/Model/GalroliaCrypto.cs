using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;

namespace Org.BouncyCastle.Utilities
{
    /// <summary>
    /// Encrypts a password for the exchange with the exchange's public RSA key.
    /// </summary>
    public static class GalroliaCrypto
    {
        /// <summary>
        /// The salt the exchange sent for this login, followed by the password (UTF-8), encrypted
        /// with the PEM public key (RSA, PKCS#1 v1.5 padding) and written as Base64. login tells a
        /// session login from a line login or a password change; all are encrypted alike.
        /// </summary>
        public static string EncryptGalroliaPassword(string password, string salt, string publicKeyPem, bool login)
        {
            AsymmetricKeyParameter key = (AsymmetricKeyParameter)new PemReader(new StringReader(publicKeyPem)).ReadObject();
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(true, key);
            byte[] data = Encoding.UTF8.GetBytes(salt + password);
            return Convert.ToBase64String(cipher.ProcessBlock(data, 0, data.Length));
        }
    }
}
