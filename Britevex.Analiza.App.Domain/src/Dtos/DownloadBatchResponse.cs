/*
 * One page of a JIT download session (next-batch): the items after LastId and whether more follow.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Dtos;

public record DownloadBatchResponse
{
    [JsonPropertyName("items")]
    public List<DownloadItem> Items { get; init; } = [];

    [JsonPropertyName("hasMore")]
    public bool HasMore { get; init; }

    [JsonPropertyName("lastId")]
    public long LastId { get; init; }
}
