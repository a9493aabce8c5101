/*
 * Turns a JSON string into a balance record by reading the "BCE:Balanza" object, copying its
 * header fields into read-only properties and then building the account list. The constructor
 * drives the whole flow, so an instance is fully filled once it is created.
 */
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.Prx.Domain.Anexo24.Balanza13.Models;

public class Balanza
{
    public string          Version      { get; private set; }
    public string          Rfc          { get; private set; }
    public string          Mes          { get; private set; }
    public string          Anio         { get; private set; }
    public string          TipoEnvio    { get; private set; }
    public DateTime?       FechaModBal  { get; private set; }
    public string          NoCertificado{ get; private set; }
    public List<Ctas>      Ctas         { get; private set; }

    /// <summary>
    /// JObject.Parse throws on text that is not a valid JSON object.
    /// </summary>
    public Balanza(string jsonXml)
    {
        dynamic json = JObject.Parse(jsonXml);
        var balanza = json["BCE:Balanza"];

        // InitBalanza
        InitBalanza(balanza);
    }

    private void InitBalanza(dynamic balanza)
    {
        Version        = balanza["Version"]?.Value;
        Rfc            = balanza["RFC"]?.Value;
        Mes            = balanza["Mes"]?.Value;
        Anio           = balanza["Anio"]?.Value;
        TipoEnvio      = balanza["TipoEnvio"].Value;
        FechaModBal    = balanza["FechaModBal"];
        NoCertificado  = balanza["noCertificado"] ?? string.Empty;

        // InitCtas
        InitCtas(balanza);
    }

    private void InitCtas(dynamic balanza)
    {
        // The list is created before the null check, so Ctas is empty rather than null when
        // "BCE:Ctas" is absent.
        Ctas = new List<Ctas>();

        var ctasJToken = balanza["BCE:Ctas"];

        if (ctasJToken == null) return;

        // "BCE:Ctas" may hold an array or a single object; each array element, or the lone object,
        // becomes one Ctas.
        if (ctasJToken is JArray ctasJArray)
        {
            foreach (var item in ctasJArray)
            {
                Ctas.Add(new Ctas(item));
            }
        }
        else
        {
            Ctas.Add(new Ctas(ctasJToken));
        }
    }
}
