/*
 * Invoice record returned by the document store, mapped from lowercase JSON names by
 * System.Text.Json and turned into CommonDoc for comparison with the datalake.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Models;

public class AddDocument {

    [JsonPropertyName("guiddocument")]
    public string? GuidDocument { get; set; }

    [JsonPropertyName("rfcemisor")]
    public string? RFCEmisor { get; set; }

    [JsonPropertyName("rfcreceptor")]
    public string? RFCReceptor { get; set; }

    [JsonPropertyName("folio")]
    public string? Folio { get; set; }

    /// <summary>
    /// Unlike CancelDate this has no lenient converter, so a null or malformed value fails
    /// deserialization.
    /// </summary>
    [JsonPropertyName("fecha")]
    public DateTime Fecha { get; set; }

    [JsonPropertyName("serie")]
    public string? Serie { get; set; }

    [JsonPropertyName("total")]
    public decimal Total { get; set; }

    [JsonPropertyName("moneda")]
    public string? Moneda { get; set; }

    [JsonPropertyName("version")]
    public string? Version { get; set; }

    [JsonPropertyName("uuid")]
    public string? UUID { get; set; }

    [JsonPropertyName("nombrereceptor")]
    public string? NombreReceptor { get; set; }

    [JsonPropertyName("nombreemisor")]
    public string? NombreEmisor { get; set; }

    /// <summary>
    /// CommonDoc compares this with the exact, case-sensitive text "Cancelado" to mark a document
    /// as not current.
    /// </summary>
    [JsonPropertyName("metadataestatusapp")]
    public string? MetadataEstatusApp { get; set; }

    /// <summary>
    /// Any parsed value here, whatever the date, makes CommonDoc treat the document as not current.
    /// </summary>
    [JsonPropertyName("canceldate")]
    [JsonConverter(typeof(NullableDateTimeConverter))]
    public DateTime? CancelDate { get; set; }

    [JsonPropertyName("guidcompany")]
    public string? GuidCompany { get; set; }

    [JsonPropertyName("tipocomprobante")]
    public string? TipoComprobante { get; set; }

}
