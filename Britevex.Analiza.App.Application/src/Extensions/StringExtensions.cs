/*
 * Round-trips strings through Base64 using UTF-8, so decoding an encoded value returns the
 * original text; decoding text that is not valid Base64 throws FormatException.
 */
using System.Text;

namespace Britevex.Analiza.App.Application.Extensions;

public static class StringExtensions
{
    public static string ToBase64Encode(this string value) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes(value));

    public static string ToBase64Decode(this string value)
    {
        var data = Convert.FromBase64String(value);
        return Encoding.UTF8.GetString(data);
    }
}
