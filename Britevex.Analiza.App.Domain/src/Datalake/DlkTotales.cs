/*
 * One datalake invoice row, mapped from snake_case JSON by Newtonsoft.Json; CommonDoc copies these
 * fields into the shape shared with the document store.
 */
using Newtonsoft.Json;

namespace Britevex.Analiza.App.Domain.Datalake;

public class DlkTotales {

    [JsonProperty("tfd_uuid")]
    public string? TfdUuid { get; set; }
    [JsonProperty("emisor_rfc")]
    public string? EmisorRfc { get; set; }
    [JsonProperty("emisor_nombre")]
    public string? EmisorNombre { get; set; }
    [JsonProperty("receptor_rfc")]
    public string? ReceptorRfc { get; set; }
    [JsonProperty("receptor_nombre")]
    public string? ReceptorNombre { get; set; }
    [JsonProperty("fecha")]
    public DateTime Fecha { get; set; }
    [JsonProperty("total")]
    public decimal Total { get; set; }
    [JsonProperty("tipo_comprobante")]
    public string? TipoComprobante { get; set; }
    /// <summary>
    /// CommonDoc takes this as is, unlike the store side, whose current status is worked out from
    /// status text and cancel date.
    /// </summary>
    [JsonProperty("vigente")]
    public bool Vigente { get; set; }
    [JsonProperty("no_certificado")]
    public string? NoCertificado { get; set; }

}
