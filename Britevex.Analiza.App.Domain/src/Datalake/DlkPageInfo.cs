/*
 * Paging state of a datalake result, mapped by Newtonsoft.Json: whether pages follow or precede,
 * and the cursors marking the current page's ends.
 */
using Newtonsoft.Json;

namespace Britevex.Analiza.App.Domain.Datalake;

public class DlkPageInfo {

    [JsonProperty("hasNextPage")]
    public bool HasNextPage { get; set; }
    [JsonProperty("endCursor")]
    public string? EndCursor { get; set; }
    [JsonProperty("hasPreviousPage")]
    public bool HasPreviousPage { get; set; }
    [JsonProperty("startCursor")]
    public string? StartCursor { get; set; }

}
