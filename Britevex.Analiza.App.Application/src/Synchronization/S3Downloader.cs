/*
 * Downloads a file from the presigned URL carried by a DtoSynchronizationDifference in one of
 * three forms: a temporary XML file, an in-memory byte array, or an open response stream. All
 * three methods share one static HttpClient and the same retry loop, which makes up to three
 * attempts and waits 1 s, then 2 s, between them. Other exceptions end the call at once. The
 * stream variant also turns HTTP status codes into error codes and stops retrying on 403 and 404.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;

namespace Britevex.Analiza.App.Application.Synchronization;

/// <summary>
/// Componente para descargar archivos XML desde S3 usando URLs pre-firmadas.
/// Sigue el patrón SOLID: responsabilidad única de descargar desde S3.
/// </summary>
public sealed class S3Downloader : IS3Downloader
{
    /// <summary>
    /// Static, so every instance and all three methods share it; the two-minute timeout applies to
    /// each request and shows up as a TaskCanceledException.
    /// </summary>
    private static readonly HttpClient _httpClient = new()
    {
        Timeout = TimeSpan.FromMinutes(2)
    };

    /// <summary>
    /// Descarga un archivo XML desde la URL pre-firmada de S3 y lo guarda en ruta temporal.
    /// </summary>
    /// <param name="diff">Diferencia que contiene la URL pre-firmada</param>
    /// <returns>Tupla con éxito de la descarga y la ruta temporal del archivo</returns>
    public async Task<(bool success, string filePath)> DownloadFromPresignedUrlAsync(DtoSynchronizationDifference diff)
    {
        // An empty URL returns before any request is made. On this and every other failure return
        // of this method, the second tuple item holds an error message, not a path.
        if (string.IsNullOrWhiteSpace(diff.PresignedUrl))
            return (false, "La URL pre-firmada no puede estar vacía");

        int maxRetries = 3;
        int delayMilliseconds = 1000;
        string lastError = "";

        for (int attempt = 1; attempt <= maxRetries; attempt++)
        {
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive.
                // EnsureSuccessStatusCode throws HttpRequestException for a non-2xx status, so a
                // bad status takes the retry path.
                using var response = await _httpClient.GetAsync(diff.PresignedUrl, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();

                var fileBytes = await response.Content.ReadAsByteArrayAsync();
                // The file name comes only from diff.Uuid, so downloading the same difference
                // again overwrites the earlier file.
                var tempFilePath = Path.Combine(Path.GetTempPath(), $"{diff.Uuid}.xml");
                await File.WriteAllBytesAsync(tempFilePath, fileBytes);

                return (true, tempFilePath);
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or IOException or SEHException)
            {
                lastError = ex.Message;
                // After the last attempt the loop exits without waiting, and lastError is reported
                // below.
                if (attempt == maxRetries) break;

                // The wait doubles on each attempt: 1000 * 2^0 = 1000 ms after the first failure
                // and 1000 * 2^1 = 2000 ms after the second.
                await Task.Delay(delayMilliseconds * (int)Math.Pow(2, attempt - 1));
            }
            catch (Exception ex)
            {
                // Any exception outside the filtered types ends the call without retrying.
                return (false, $"Error crítico: {ex.Message}");
            }
        }
        
        // Reached only when all three attempts ended in a filtered exception.
        return (false, $"Falló tras {maxRetries} intentos. Último error: {lastError}");
    }

    /// <summary>
    /// Descarga el contenido como bytes directamente desde URL pre-firmada.
    /// </summary>
    public async Task<(bool success, byte[]? bytes)> DownloadBytesAsync(DtoSynchronizationDifference diff)
    {
        // Uses the same retry rules as the file download, but gives no error detail: bytes is null
        // on every failure.
        if (string.IsNullOrWhiteSpace(diff.PresignedUrl))
            return (false, null);

        int maxRetries = 3;
        int delayMilliseconds = 1000;

        for (int attempt = 1; attempt <= maxRetries; attempt++)
        {
            try
            {
                using var response = await _httpClient.GetAsync(diff.PresignedUrl, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();

                var fileBytes = await response.Content.ReadAsByteArrayAsync();
                return (true, fileBytes);
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or IOException or SEHException)
            {
                if (attempt == maxRetries) break;
                await Task.Delay(delayMilliseconds * (int)Math.Pow(2, attempt - 1));
            }
            catch
            {
                return (false, null);
            }
        }
        
        return (false, null);
    }

    /// <summary>
    /// Descarga el contenido como stream desde S3 directamente (sin archivo temporal).
    /// Retorna el stream y detalles del error si falla.
    /// </summary>
    public async Task<(bool success, Stream? stream, string? errorCode, string? errorMessage)> DownloadStreamAsync(DtoSynchronizationDifference diff)
    {
        if (string.IsNullOrWhiteSpace(diff.PresignedUrl))
            return (false, null, "INVALID_URL", "La URL pre-firmada está vacía");

        int maxRetries = 3;
        int delayMilliseconds = 1000;
        string? lastErrorCode = null;
        string? lastErrorMessage = null;

        for (int attempt = 1; attempt <= maxRetries; attempt++)
        {
            try
            {
                // This response is not wrapped in using, because on success its content stream is
                // returned and must stay readable. The caller owns that stream.
                var response = await _httpClient.GetAsync(diff.PresignedUrl, HttpCompletionOption.ResponseHeadersRead);
                
                // The status is checked by hand, not with EnsureSuccessStatusCode, so that each
                // failure can be classified.
                if (!response.IsSuccessStatusCode)
                {
                    var statusCode = ((int)response.StatusCode).ToString();
                    var responseContent = await response.Content.ReadAsStringAsync();
                    
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        lastErrorCode = "S3_ACCESS_DENIED";
                        // A 403 whose body carries the AccessDenied code is reported as a
                        // permissions error. Any other 403 is attributed to an expired URL.
                        lastErrorMessage = responseContent.Contains("<Code>AccessDenied</Code>") 
                            ? "AWS IAM Permissions Error (403): " + ExtractAwsErrorMessage(responseContent)
                            : $"S3 Access Forbidden (403): URL puede estar expirada";
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        lastErrorCode = "S3_NOT_FOUND";
                        lastErrorMessage = "Archivo no encontrado en S3 (404)";
                    }
                    else
                    {
                        // Other statuses keep their number in the code, for example 500 becomes
                        // "HTTP_500".
                        lastErrorCode = "HTTP_" + statusCode;
                        lastErrorMessage = $"Error HTTP {statusCode}: {response.ReasonPhrase}";
                    }
                    
                    // Retrying cannot change a 403 or 404, so these return at once. Other
                    // statuses, such as 503, use the same backoff as exceptions.
                    if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.NotFound)
                        return (false, null, lastErrorCode, lastErrorMessage);
                    
                    if (attempt == maxRetries) break;
                    
                    await Task.Delay(delayMilliseconds * (int)Math.Pow(2, attempt - 1));
                    continue;
                }

                var stream = await response.Content.ReadAsStreamAsync();
                return (true, stream, null, null);
            }
            catch (HttpRequestException ex)
            {
                lastErrorCode = "NETWORK_ERROR";
                lastErrorMessage = $"Error de red: {ex.Message}";
                if (attempt == maxRetries) break;
                await Task.Delay(delayMilliseconds * (int)Math.Pow(2, attempt - 1));
            }
            catch (TaskCanceledException)
            {
                // HttpClient signals the two-minute timeout with this exception.
                lastErrorCode = "TIMEOUT";
                lastErrorMessage = "Timeout descargando desde S3";
                if (attempt == maxRetries) break;
                await Task.Delay(delayMilliseconds * (int)Math.Pow(2, attempt - 1));
            }
            catch (Exception ex)
            {
                // Unlike the other two methods, this one does not retry IOException or
                // SEHException; they land here and end the call.
                lastErrorCode = "UNKNOWN_ERROR";
                lastErrorMessage = $"Error crítico: {ex.Message}";
                return (false, null, lastErrorCode, lastErrorMessage);
            }
        }
        
        // Every break above follows setting both fields, so the last recorded code and message are
        // returned. The fallbacks cover only the null case.
        return (false, null, lastErrorCode ?? "MAX_RETRIES", lastErrorMessage ?? $"Falló tras {maxRetries} intentos");
    }

    /// <summary>
    /// Returns the text between the first &lt;Message&gt; and &lt;/Message&gt; tags of an S3 XML
    /// error body.
    /// </summary>
    private static string ExtractAwsErrorMessage(string xmlResponse)
    {
        try
        {
            var startIndex = xmlResponse.IndexOf("<Message>");
            var endIndex = xmlResponse.IndexOf("</Message>");
            if (startIndex > 0 && endIndex > startIndex)
                return xmlResponse.Substring(startIndex + 9, endIndex - startIndex - 9);
        }
        catch { }
        
        // This fallback is returned when the tags are missing or out of order.
        return "Access Denied";
    }
}
