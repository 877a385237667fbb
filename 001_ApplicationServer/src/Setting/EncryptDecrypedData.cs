/*
 * Converts strings to and from Base64 text with TripleDES, using a key and IV fixed in the class.
 * createInstance hands out one shared instance, created on the first call. Every call reuses the
 * encryptor and decryptor built once in the constructor.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ApplicationServer.Setting
{
    public class EncryptDecrypedData : IDisposable
    {
        /// <summary>
        /// The IV is 8 bytes, one TripleDES block, and the key is 24 bytes; the provider throws on
        /// other lengths.
        /// </summary>
        private byte[] IV = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        private byte[] key = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };

        private static EncryptDecrypedData dsa;

        ICryptoTransform encryptor;
        TripleDESCryptoServiceProvider td;
        ICryptoTransform decryptor;

        public static EncryptDecrypedData createInstance()
        {
            if (dsa != null)
            {
                return dsa;
            }
            return dsa = new EncryptDecrypedData();
        }

        protected EncryptDecrypedData()
        {
            td = new TripleDESCryptoServiceProvider();
            td.IV = IV;
            td.Key = key;
            encryptor = td.CreateEncryptor();
            decryptor = td.CreateDecryptor();
        }




        public string decryptString(string str)
        {
            var buf = Convert.FromBase64String(str);
            buf = decryptor.TransformFinalBlock(buf, 0, buf.Length);
            return Encoding.UTF8.GetString(buf);
        }

        /// <summary>
        /// An empty string gives 0 bytes, which padding fills to one 8-byte block, so the result is
        /// 12 Base64 characters.
        /// </summary>
        public string EncryptString(string str)
        {
            var buf = Encoding.UTF8.GetBytes(str);
            buf = encryptor.TransformFinalBlock(buf, 0, buf.Length);
            return Convert.ToBase64String(buf);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool b)
        {
            td.Dispose();
        }
    }
}
