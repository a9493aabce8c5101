// Stands in for the Analiza datalake: the CFDIs the cloud API received (Cloud.cs feeds Store) and its GraphQL endpoint.
//   POST /graphql {query, variables} (headers X-Tenant base64(RFC), X-License): only the field `comprobante` is answered,
//     over the CFDIs where the tenant RFC is emisor or receptor. The query is read just enough: every
//     `campo: {eq: V}` and `campo: {gte: A, lte: B}` in it filters (V a $variable, "literal", true/false or number;
//     campos tfd_uuid, emisor_rfc, emisor_nombre, receptor_rfc, receptor_nombre, fecha, total, tipo_comprobante,
//     metodo_pago, vigente, no_certificado), `first: N` and `after: "cursor"` page (order fecha, uuid), `nodes {..}`
//     names the fields returned; `totalCount` counts all matches, `pageInfo` {hasNextPage, endCursor, hasPreviousPage,
//     startCursor}. -> {data: {comprobante: {..}}} or {errors: [{message}]}.
//   POST /test/datalake/{uuid}/cancel -> marks a CFDI as no longer vigente (the SAT cancellation a test needs).
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Britevex.Analiza.StandInServer;

/// <summary>
/// Keeps the stored CFDIs in one shared dictionary keyed by UUID without regard to case; Store
/// fills it, and OfRfc, the GraphQL handler and the cancel route read it. GraphQL narrows the
/// tenant's CFDIs by each eq match and then by each gte/lte match, reading values through
/// Cfdi.Field, then sorts them, cuts one page and builds the nodes with Node. A cursor is base64 of
/// "comprobante:" plus a position in that sorted, filtered list, so it marks the same CFDI only
/// while the filters and the stored CFDIs stay the same. A missing variable, an unknown field, a
/// bad number or date, or a cursor that is not base64 or lacks that prefix gives an errors
/// response.
/// </summary>
public static class Datalake
{
    public class Cfdi
    {
        public string Uuid, EmisorRfc, EmisorNombre, ReceptorRfc, ReceptorNombre, TipoComprobante, MetodoPago, NoCertificado;
        public DateTime Fecha;
        public decimal Total;
        public bool Vigente = true;
        public byte[] Xml;

        public object Field(string name) => name switch
        {
            "tfd_uuid" => Uuid, "emisor_rfc" => EmisorRfc, "emisor_nombre" => EmisorNombre,
            "receptor_rfc" => ReceptorRfc, "receptor_nombre" => ReceptorNombre,
            "fecha" => Fecha.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture), "total" => Total,
            "tipo_comprobante" => TipoComprobante, "metodo_pago" => MetodoPago, "vigente" => Vigente,
            "no_certificado" => NoCertificado,
            _ => throw new ArgumentException($"El campo '{name}' no existe en comprobante")
        };
    }

    public static readonly ConcurrentDictionary<string, Cfdi> Docs = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Reads a CFDI XML and keeps it (a known UUID keeps its vigente flag); null when it is no stamped CFDI.</summary>
    public static Cfdi Store(byte[] xml)
    {
        XDocument doc;
        try { doc = XDocument.Load(new MemoryStream(xml)); } catch { return null; }
        var root = doc.Root;
        var uuid = root?.Descendants().FirstOrDefault(e => e.Name.LocalName == "TimbreFiscalDigital")?.Attribute("UUID")?.Value;
        if (root?.Name.LocalName != "Comprobante" || string.IsNullOrEmpty(uuid)) return null;
        XElement Child(string name) => root.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        var cfdi = new Cfdi
        {
            Uuid = uuid,
            EmisorRfc = Child("Emisor")?.Attribute("Rfc")?.Value,
            EmisorNombre = Child("Emisor")?.Attribute("Nombre")?.Value,
            ReceptorRfc = Child("Receptor")?.Attribute("Rfc")?.Value,
            ReceptorNombre = Child("Receptor")?.Attribute("Nombre")?.Value,
            Fecha = DateTime.Parse((string)root.Attribute("Fecha") ?? "0001-01-01", CultureInfo.InvariantCulture),
            Total = decimal.Parse((string)root.Attribute("Total") ?? "0", CultureInfo.InvariantCulture),
            TipoComprobante = (string)root.Attribute("TipoDeComprobante"),
            MetodoPago = (string)root.Attribute("MetodoPago"),
            NoCertificado = (string)root.Attribute("NoCertificado"),
            Xml = xml
        };
        Docs.AddOrUpdate(uuid, cfdi, (_, old) => { cfdi.Vigente = old.Vigente; return cfdi; });
        return cfdi;
    }

    public static IEnumerable<Cfdi> OfRfc(string rfc) => Docs.Values.Where(d => rfc == null
        || string.Equals(d.EmisorRfc, rfc, StringComparison.OrdinalIgnoreCase)
        || string.Equals(d.ReceptorRfc, rfc, StringComparison.OrdinalIgnoreCase));

    public static WebApplication MapDatalake(this WebApplication app)
    {
        app.MapPost("/graphql", GraphQL);
        app.MapPost("/test/datalake/{uuid}/cancel", (string uuid) =>
        {
            if (!Docs.TryGetValue(uuid, out var cfdi)) return Results.NotFound();
            cfdi.Vigente = false;
            return Results.Json(new { uuid = cfdi.Uuid, vigente = cfdi.Vigente });
        });
        return app;
    }

    static async Task<IResult> GraphQL(HttpRequest request)
    {
        var body = await JsonNode.ParseAsync(request.Body);
        var query = body?["query"]?.GetValue<string>() ?? "";
        var variables = body?["variables"] as JsonObject;
        if (!Regex.IsMatch(query, @"\bcomprobante\b"))
            return Error("Solo se atiende el campo 'comprobante'");
        try
        {
            var docs = OfRfc(Cloud.Tenant(request));
            foreach (Match m in Regex.Matches(query, @"(\w+)\s*:\s*\{\s*eq\s*:\s*([^}\s]+)\s*\}"))
            {
                var field = m.Groups[1].Value;
                var value = Value(m.Groups[2].Value, variables);
                docs = docs.Where(d => string.Equals(Text(d.Field(field)), value, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            foreach (Match m in Regex.Matches(query, @"(\w+)\s*:\s*\{\s*gte\s*:\s*([^,}\s]+)\s*,\s*lte\s*:\s*([^}\s]+)\s*\}"))
            {
                var field = m.Groups[1].Value;
                var (from, to) = (Value(m.Groups[2].Value, variables), Value(m.Groups[3].Value, variables));
                docs = docs.Where(d => Compare(d.Field(field), from) >= 0 && Compare(d.Field(field), to) <= 0).ToList();
            }
            var all = docs.OrderBy(d => d.Fecha).ThenBy(d => d.Uuid, StringComparer.OrdinalIgnoreCase).ToList();
            var first = Regex.Match(query, @"\bfirst\s*:\s*(\d+)");
            var after = Regex.Match(query, @"\bafter\s*:\s*""([^""]*)""");
            int start = after.Success ? Position(after.Groups[1].Value) + 1 : 0;
            var page = all.Skip(start).Take(first.Success ? int.Parse(first.Groups[1].Value) : all.Count).ToList();

            var comprobante = new JsonObject { ["totalCount"] = all.Count };
            if (Regex.IsMatch(query, @"\bpageInfo\b"))
                comprobante["pageInfo"] = new JsonObject
                {
                    ["hasNextPage"] = start + page.Count < all.Count,
                    ["endCursor"] = page.Count > 0 ? Cursor(start + page.Count - 1) : null,
                    ["hasPreviousPage"] = start > 0,
                    ["startCursor"] = page.Count > 0 ? Cursor(start) : null
                };
            var nodes = Regex.Match(query, @"\bnodes\s*\{([^}]*)\}");
            if (nodes.Success)
            {
                var fields = Regex.Matches(nodes.Groups[1].Value, @"\w+").Select(f => f.Value).ToList();
                comprobante["nodes"] = new JsonArray(page.Select(d =>
                    (JsonNode)new JsonObject(fields.Select(f => KeyValuePair.Create(f, Node(d.Field(f)))))).ToArray());
            }
            return Results.Json(new JsonObject { ["data"] = new JsonObject { ["comprobante"] = comprobante } });
        }
        catch (Exception ex) when (ex is ArgumentException or FormatException or KeyNotFoundException)
        {
            return Error(ex.Message);
        }
    }

    static IResult Error(string message) =>
        Results.Json(new { errors = new[] { new { message } } });

    static string Value(string token, JsonObject variables)
    {
        if (token.StartsWith('$'))
        {
            var name = token[1..];
            if (variables == null || !variables.ContainsKey(name)) throw new KeyNotFoundException($"Variable ${name} sin valor");
            return variables[name] is JsonValue v && v.TryGetValue<string>(out var s) ? s : variables[name]?.ToJsonString();
        }
        return token.Trim('"');
    }

    static JsonNode Node(object value) => value switch
    {
        bool b => JsonValue.Create(b),
        decimal d => JsonValue.Create(d),
        string s => JsonValue.Create(s),
        _ => null
    };

    static string Text(object value) => value switch
    {
        bool b => b ? "true" : "false",
        decimal d => d.ToString(CultureInfo.InvariantCulture),
        _ => value?.ToString()
    };

    static int Compare(object field, string value) => field switch
    {
        decimal d => d.CompareTo(decimal.Parse(value, CultureInfo.InvariantCulture)),
        string s when DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var f)
            => f.CompareTo(DateTimeOffset.Parse(value, CultureInfo.InvariantCulture).DateTime),
        _ => string.Compare(Text(field), value, StringComparison.OrdinalIgnoreCase)
    };

    static string Cursor(int index) => Convert.ToBase64String(Encoding.UTF8.GetBytes("comprobante:" + index));

    static int Position(string cursor)
    {
        var text = Encoding.UTF8.GetString(Convert.FromBase64String(cursor));
        return text.StartsWith("comprobante:") ? int.Parse(text["comprobante:".Length..]) : throw new FormatException("Cursor inválido");
    }
}
