/*
 * Records for the JSON exchange of a download job, named for System.Text.Json in camelCase.
 * DownloadInitRequest sends a list of uuids, DownloadInitResponse returns a requestId with a
 * status and message, and DownloadPendingResponse reports the job id, creation time and progress
 * for that same requestId.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Dtos;

public record DownloadItem
{
    [JsonPropertyName("uuid")]
    public string Uuid { get; init; }

    [JsonPropertyName("url")]
    public string Url { get; init; }

    [JsonPropertyName("id")]
    public long Id { get; init; }
}

public record DownloadInitRequest
{
    /// <summary>
    /// Starts as an empty list, so a request built without setting Uuids serializes an empty array
    /// instead of null.
    /// </summary>
    [JsonPropertyName("uuids")]
    public List<string> Uuids { get; init; } = [];
}

public record DownloadInitResponse
{
    [JsonPropertyName("requestId")]
    public string RequestId { get; init; }

    [JsonPropertyName("status")]
    public string Status { get; init; }

    [JsonPropertyName("message")]
    public string Message { get; init; }
}

public record DownloadPendingResponse
{
    [JsonPropertyName("requestId")]
    public string RequestId { get; init; }

    [JsonPropertyName("status")]
    public string Status { get; init; }

    [JsonPropertyName("jobId")]
    public string JobId { get; init; }

    [JsonPropertyName("createdAt")]
    public DateTime CreatedAt { get; init; }

    [JsonPropertyName("progress")]
    public int Progress { get; init; }
}
