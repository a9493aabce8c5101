/*
 * Encrypts and decrypts strings with AES under a key and an IV fixed at construction, both given
 * as base64, with the text passed through UTF-8 stream writers and readers. Because the IV never
 * changes, equal inputs always give equal outputs. Decrypt accepts only values made with the same
 * key and IV.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Infrastructure.Security
{
    public class AesEncryptor : IAesCipher
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public AesEncryptor(string key, string iv)
        {
            // These checks count characters of the base64 strings, not decoded bytes; for example,
            // a 44-character key string decodes to 32 bytes.
            if (key.Length < 32 || iv.Length < 16)
                throw new ArgumentException("La clave debe tener una longitud de 32 caracteres y el IV debe tener una longitud de 16 caracteres.");

            this.key = Convert.FromBase64String(key);
            this.iv = Convert.FromBase64String(iv);
        }

        public string Encrypt(string value)
        {
            var plainText = value;
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;
                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                    }

                    // Read only after the writer and the CryptoStream are disposed: that disposal
                    // flushes the text and writes the final padded block, which would otherwise be
                    // missing from the array.
                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }

        public string Decrypt(string value)
        {
            var cipherText = value;
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;
                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (var msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader defaults to UTF-8, matching the default encoding of the
                        // StreamWriter used in Encrypt.
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// keySize is in bits; Aes accepts 128, 192 or 256, and the setter throws for other values.
        /// </summary>
        public static string GenerateNewKey(int keySize)
        {
            using (Aes myAes = Aes.Create())
            {
                myAes.KeySize = keySize;
                myAes.GenerateKey();
                return Convert.ToBase64String(myAes.Key);
            }
        }
    }
}
