/*
 * Names a file by its content: the bytes are Base64-encoded, that text is hashed with SHA-256, and
 * the digest is returned as hex.
 */
using System.Security.Cryptography;
using System.Text;

namespace Britevex.Analiza.App.Application.Extensions;

public static class FileInfoExtensions
{
    public static async Task<string> GetHashNameAsync(this FileInfo file)
    {
        var base64String = Convert.ToBase64String(await File.ReadAllBytesAsync(file.FullName));

        using var hasher = SHA256.Create();
        var hash = hasher.ComputeHash(Encoding.ASCII.GetBytes(base64String));
        var sb = new StringBuilder();
        foreach (var t in hash)
        {
            // Two uppercase hex digits per byte, so the 32 digest bytes always give a 64-character
            // name.
            sb.Append(t.ToString("X2"));
        }

        return sb.ToString();
    }
}
