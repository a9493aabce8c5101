// Stands in for S3 presigned URLs over the XML the datalake holds (Datalake.Docs).
//   Presign(request, uuid) -> {scheme://host}/s3/{uuid}.xml?X-Amz-Date=yyyyMMddTHHmmssZ&X-Amz-Expires=3600&X-Amz-Signature=hex,
//     an HMAC-SHA256 (key made at start) of uuid, date and expiry.
//   GET /s3/{uuid}.xml?.. -> 200 application/xml with the CFDI; a bad or expired signature -> 403
//     <Error><Code>AccessDenied</Code><Message>..</Message></Error>; a UUID without XML -> 404 <Code>NoSuchKey</Code>.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Britevex.Analiza.StandInServer;

public static class S3
{
    const int ExpiresSeconds = 3600;
    static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    public static string Presign(HttpRequest request, string uuid)
    {
        var date = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
        return $"{request.Scheme}://{request.Host}/s3/{uuid}.xml?X-Amz-Date={date}&X-Amz-Expires={ExpiresSeconds}"
            + $"&X-Amz-Signature={Sign(uuid, date, ExpiresSeconds.ToString())}";
    }

    /// <summary>
    /// Unlike S3's Signature Version 4, which signs a canonical request with a derived key and
    /// needs X-Amz-Algorithm and X-Amz-Credential, this stub signs only the lower-cased uuid, date
    /// and expiry with a key made at start, so a restart voids earlier URLs.
    /// </summary>
    static string Sign(string uuid, string date, string expires) =>
        Convert.ToHexStringLower(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes($"{uuid.ToLowerInvariant()}\n{date}\n{expires}")));

    public static WebApplication MapS3(this WebApplication app)
    {
        app.MapGet("/s3/{file}", (string file, HttpRequest request) =>
        {
            var uuid = Path.GetFileNameWithoutExtension(file);
            string date = request.Query["X-Amz-Date"], expires = request.Query["X-Amz-Expires"], signature = request.Query["X-Amz-Signature"];
            if (date == null || expires == null || signature == null
                || !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(Sign(uuid, date, expires)), Encoding.UTF8.GetBytes(signature)))
                return Denied("The request signature we calculated does not match the signature you provided.");
            var signedAt = DateTime.ParseExact(date, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            if (signedAt.AddSeconds(int.Parse(expires)) < DateTime.UtcNow)
                return Denied("Request has expired");
            if (!file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || !Datalake.Docs.TryGetValue(uuid, out var cfdi))
                return Results.Content("<Error><Code>NoSuchKey</Code><Message>The specified key does not exist.</Message></Error>",
                    "application/xml", statusCode: 404);
            return Results.Bytes(cfdi.Xml, "application/xml");
        });
        return app;
    }

    static IResult Denied(string message) =>
        Results.Content($"<Error><Code>AccessDenied</Code><Message>{message}</Message></Error>", "application/xml", statusCode: 403);
}
