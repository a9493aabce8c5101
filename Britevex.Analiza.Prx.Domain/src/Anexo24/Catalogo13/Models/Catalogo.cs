/*
 * Builds a chart-of-accounts record from a JSON string: the constructor parses it, takes the
 * "catalogocuentas:Catalogo" object, copies its header values into properties, then fills Ctas
 * from its "catalogocuentas:Ctas" entry.
 */
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.Prx.Domain.Anexo24.Catalogo13.Models;

public class Catalogo
{
    public string Version { get; private set; }
    public string Rfc { get; private set; }
    public string Mes { get; private set; }
    public string Anio { get; private set; }
    public string TipoEnvio { get; private set; }
    public string NoCertificado { get; private set; }
    public List<Ctas> Ctas { get; private set; }

    public Catalogo(string jsonXml)
    {
        dynamic jObject = JObject.Parse(jsonXml);
        InitCatalogo(jObject["catalogocuentas:Catalogo"]);
    }

    private void InitCatalogo(dynamic catalogo)
    {
        // The ?.Value leaves a property null when its key is absent instead of throwing.
        Version = catalogo["Version"]?.Value;
        Rfc = catalogo["RFC"]?.Value;
        Mes = catalogo["Mes"]?.Value;
        Anio = catalogo["Anio"]?.Value;
        NoCertificado = catalogo["noCertificado"] ?? string.Empty;
        InitCtas(catalogo);
    }

    private void InitCtas(dynamic catalogo)
    {
        Ctas = new List<Ctas>();
        var ctas = catalogo["catalogocuentas:Ctas"];
        if (ctas == null)
            return;
        // Ctas may arrive as an array or as one bare object, and both become list entries; a
        // missing entry leaves the list empty but not null.
        if (ctas is JArray ctasArray)
        {
            foreach (var cta in ctasArray)
            {
                Ctas.Add(new Ctas(cta));
            }
        }
        else
        {
            Ctas.Add(new Ctas(ctas));
        }
    }
}
