/*
 * Encrypts and decrypts strings with AES (default CBC mode and PKCS7 padding) under one key given
 * as base64 to the constructor. Encrypt draws a fresh random IV on each call and prepends it to
 * the ciphertext before base64-encoding. Decrypt splits that IV back off, so it expects exactly
 * the layout Encrypt produces.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Infrastructure.Security;

public class Aes256Cipher : IAesCipher
{
    private readonly byte[] _key;

    public Aes256Cipher(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
            throw new NullReferenceException("The key is empty");

        _key = Convert.FromBase64String(key);
    }

    public string Decrypt(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            throw new ArgumentNullException(nameof(value));

        var fullCipher = Convert.FromBase64String(value);

        using var aes = Aes.Create();

        // BlockSize is in bits
        var ivLength = aes.BlockSize / 8;

        // The first BlockSize/8 bytes, 16 for AES, are the IV. For example, a 5-byte UTF-8 input
        // pads to one 16-byte block, so its full value is 32 bytes, or 44 base64 characters.
        var iv = fullCipher.Take(ivLength).ToArray();

        aes.IV = iv;
        aes.Key = _key;

        using var decryptor = aes.CreateDecryptor();

        var cipher = fullCipher.Skip(ivLength).ToArray();

        var valueArray = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);

        return Encoding.UTF8.GetString(valueArray);
    }

    public string Encrypt(string value)
    {
        using var aes = Aes.Create();

        aes.Key = _key;
        // Generates the IV for the AES encryption
        aes.GenerateIV();

        using var encrytor = aes.CreateEncryptor();

        var valueArray = Encoding.UTF8.GetBytes(value);

        var cipher = encrytor.TransformFinalBlock(valueArray, 0, valueArray.Length);
        // Pass the IV in the encrypted value
        var fullCipher = aes.IV.Concat(cipher).ToArray();

        return Convert.ToBase64String(fullCipher);
    }


    /// <summary>
    /// Returns a random key as base64, the form the constructor decodes.
    /// </summary>
    public static string GenerateNewKey()
    {
        using var aes = Aes.Create();
        aes.GenerateKey();
        aes.KeySize = 256;
        return Convert.ToBase64String(aes.Key);
    }

}
