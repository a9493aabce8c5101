/*
 * One page of store documents with page and record totals; TotalPages binds by its own property
 * name.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Models;

public class AddDocumentResponse {
    [JsonPropertyName("data")]
    public List<AddDocument>? Documents {get;set;}

    public int TotalPages {get;set;}

    [JsonPropertyName("totalItems")]
    public int TotalRecords {get;set;}
}
