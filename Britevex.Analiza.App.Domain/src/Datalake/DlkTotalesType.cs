/*
 * One page of datalake invoice rows with the total match count and paging cursors; DocsResponse
 * flattens it.
 */
using Newtonsoft.Json;

namespace Britevex.Analiza.App.Domain.Datalake;

public class DlkTotalesType{
    [JsonProperty("nodes")]
    public List<DlkTotales> Totales {get;set;}
    [JsonProperty("totalCount")]
    public int TotalCount {get;set;}

    [JsonProperty("pageInfo")]
    public DlkPageInfo PageInfo {get;set;}
}
