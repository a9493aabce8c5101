/*
 * Generic wrapper that reads the datalake's "comprobante" field into any reference type T.
 */
using Newtonsoft.Json;

namespace Britevex.Analiza.App.Domain.Datalake;

public class DlkResponse<T> where T : class {
    [JsonProperty("comprobante")]
    public T? ComprobanteType { get; set; }
}
