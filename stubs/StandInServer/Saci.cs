// Stands in for the local SACI/ADD services: the security session, the DigitalStorage SOAP service
// (GetListStorageInfo only) and the documents REST API, over the companies of companies.json
// ([{"guid","rfc","name","databaseName"}]) and the documents held in AddStore.
//   GET|POST /saci/sacisecurity -> {"guidSession":"<guid>"}: a new session, accepted by digitalstorage.
//   POST /saci/digitalstorage: SOAP 1.1, SOAPAction http://tempuri.org/IDigitalStorage/GetListStorageInfo,
//     <GetListStorageInfo xmlns="http://tempuri.org/"><guidSession>..</guidSession></GetListStorageInfo> ->
//     <GetListStorageInfoResponse><GetListStorageInfoResult><StorageBasicInfo><Guid/><Rfc/><Name/><DatabaseName/>
//     </StorageBasicInfo>..</GetListStorageInfoResult></GetListStorageInfoResponse>, all in http://tempuri.org/;
//     an unknown session or operation -> SOAP Fault, 500.
//   {docs} = /saci/storageRestServices/addapi/documentos
//   POST {docs}/files/{guidEmpresa}/cfdi (multipart parts "file") -> [{guiddoc, uuid, filename, msg}];
//     a UUID the company already holds -> guiddoc null, msg "... ya existe".
//   GET {docs}/datas/{guidEmpresa}?columnas=A,B&queryset=[{'C':campo,'V':[..],'O':op}]&pag=1&rpp=n
//     O: 0 Equal (any of V), 1 Like (contains), 2 Range (dd-MM-yyyy, both days in), 3 List; 'I' is not read.
//     -> {data:[{lower-case column: value}], totalItems}; 204 when the page is empty.
//   PUT /saci/storageRestServices/addapi/metadata/{guidEmpresa}/{guidDocumento} {"data":[{"campo","valor"}]}
//   GET /saci/storageRestServices/addapi/exporta/zip/{guidEmpresa}?guids=g1,g2 -> zip of {UUID}.xml
//   An unknown company or document -> 404.
using System.Globalization;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace Britevex.Analiza.StandInServer;

public static class Saci
{
    const string Add = "/saci/storageRestServices/addapi";
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Tempuri = "http://tempuri.org/";
    static readonly string[] Columns = ["GuidDocument", "RFCEmisor", "RFCReceptor", "Folio", "Fecha", "Serie", "Total", "Moneda",
        "Version", "UUID", "NombreReceptor", "NombreEmisor", "MetadataEstatusApp", "CancelDate", "TipoComprobante"];

    record Created(string guiddoc, string uuid, string filename, string msg);

    public static WebApplication MapSaci(this WebApplication app)
    {
        AddStore.Load(Path.Combine(AppContext.BaseDirectory, "companies.json"));
        app.MapMethods("/saci/sacisecurity", ["GET", "POST"], () =>
        {
            var session = Guid.NewGuid().ToString();
            AddStore.Sessions[session] = DateTime.Now;
            return Results.Json(new { guidSession = session });
        });
        app.MapPost("/saci/digitalstorage", DigitalStorage);
        app.MapPost(Add + "/documentos/files/{guidEmpresa}/{tipo}", CreateDocuments);
        app.MapGet(Add + "/documentos/datas/{guidEmpresa}", Datas);
        app.MapPut(Add + "/metadata/{guidEmpresa}/{guidDocumento}", Metadata);
        app.MapGet(Add + "/exporta/zip/{guidEmpresa}", ExportZip);
        return app;
    }

    static async Task<IResult> DigitalStorage(HttpRequest request)
    {
        var envelope = await XDocument.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
        var call = envelope.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
        if (call?.Name != Tempuri + "GetListStorageInfo")
            return Fault("Operación no disponible: " + call?.Name.LocalName);
        var session = (string)call.Element(Tempuri + "guidSession");
        if (session == null || !AddStore.Sessions.ContainsKey(session))
            return Fault("Sesión no válida: " + session);

        var storages = AddStore.Companies.Values.OrderBy(c => c.Name).Select(c => new XElement(Tempuri + "StorageBasicInfo",
            new XElement(Tempuri + "Guid", c.Guid), new XElement(Tempuri + "Rfc", c.Rfc),
            new XElement(Tempuri + "Name", c.Name), new XElement(Tempuri + "DatabaseName", c.DatabaseName)));
        return SoapAnswer(new XElement(Tempuri + "GetListStorageInfoResponse", new XElement(Tempuri + "GetListStorageInfoResult", storages)), 200);
    }

    static IResult Fault(string message) =>
        SoapAnswer(new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", message)), 500);

    static IResult SoapAnswer(XElement body, int status) =>
        Results.Text(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body))
            .ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8", statusCode: status);

    static async Task<IResult> CreateDocuments(string guidEmpresa, string tipo, HttpRequest request)
    {
        var company = AddStore.Find(guidEmpresa);
        if (company == null)
            return Results.NotFound(new { msg = $"La empresa {guidEmpresa} no existe" });
        if (!string.Equals(tipo, "cfdi", StringComparison.OrdinalIgnoreCase))
            return Results.BadRequest(new { msg = $"Tipo de documento no soportado: {tipo}" });

        // The client sends name="file" and filename="\NAME\", which the framework's form reader does not take.
        var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value;
        var reader = new MultipartReader(boundary, request.Body);
        var results = new List<Created>();
        for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
        {
            var disposition = section.ContentDisposition ?? "";
            if (!Regex.IsMatch(disposition, @"\bname=""?file""?(;|$)"))
                continue;
            var fileName = Regex.Match(disposition, @"filename=""?([^"";]*)").Groups[1].Value.Trim('\\');
            using var buffer = new MemoryStream();
            await section.Body.CopyToAsync(buffer);
            results.Add(Create(company, fileName, buffer.ToArray()));
        }
        return Results.Json(results);
    }

    static Created Create(AddStore.Company company, string fileName, byte[] xml)
    {
        XElement comprobante;
        try { comprobante = XDocument.Load(new MemoryStream(xml)).Root; }
        catch (XmlException) { comprobante = null; }
        if (comprobante?.Name.LocalName != "Comprobante")
            return new Created(null, null, fileName, "El archivo no es un CFDI");
        var uuid = Attr(comprobante.Descendants().FirstOrDefault(e => e.Name.LocalName == "TimbreFiscalDigital"), "UUID");
        if (string.IsNullOrEmpty(uuid))
            return new Created(null, null, fileName, "El CFDI no tiene timbre fiscal");
        var emisor = comprobante.Elements().FirstOrDefault(e => e.Name.LocalName == "Emisor");
        var receptor = comprobante.Elements().FirstOrDefault(e => e.Name.LocalName == "Receptor");

        lock (company.Documents)
        {
            if (company.Documents.Any(d => string.Equals(d["UUID"], uuid, StringComparison.OrdinalIgnoreCase)))
                return new Created(null, uuid, fileName, $"El documento con UUID {uuid} ya existe");
            var document = new AddStore.Document { FileName = fileName, Xml = xml };
            var guid = Guid.NewGuid().ToString().ToUpperInvariant();
            document.Fields["GuidDocument"] = guid;
            document.Fields["UUID"] = uuid;
            document.Fields["RFCEmisor"] = Attr(emisor, "Rfc");
            document.Fields["NombreEmisor"] = Attr(emisor, "Nombre");
            document.Fields["RFCReceptor"] = Attr(receptor, "Rfc");
            document.Fields["NombreReceptor"] = Attr(receptor, "Nombre");
            foreach (var campo in new[] { "Fecha", "Total", "Moneda", "Serie", "Folio", "Version" })
                document.Fields[campo] = Attr(comprobante, campo);
            document.Fields["TipoComprobante"] = Attr(comprobante, "TipoDeComprobante");
            document.Fields["IsAsoContabilidad"] = "0";
            company.Documents.Add(document);
            return new Created(guid, uuid, fileName, "Documento creado");
        }
    }

    // Attribute by local name in any case (CFDI 3.2 writes "version", "fecha", "total").
    static string Attr(XElement element, string name) =>
        element?.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, name, StringComparison.OrdinalIgnoreCase))?.Value;

    static IResult Datas(string guidEmpresa, string columnas, string queryset, int? pag, int? rpp)
    {
        var company = AddStore.Find(guidEmpresa);
        if (company == null)
            return Results.NotFound(new { msg = $"La empresa {guidEmpresa} no existe" });

        IEnumerable<AddStore.Document> documents = company.Snapshot();
        JsonArray conditions;
        try { conditions = string.IsNullOrEmpty(queryset) ? [] : JsonNode.Parse(queryset.Replace('\'', '"')).AsArray(); }
        catch (Exception ex) when (ex is JsonException or InvalidOperationException)
        {
            return Results.BadRequest(new { msg = "queryset no válido: " + ex.Message });
        }
        foreach (var condition in conditions)
        {
            var campo = condition?["C"]?.ToString();
            var valores = condition?["V"]?.AsArray().Select(v => v?.ToString()).ToList() ?? [];
            var operacion = condition?["O"]?.GetValue<int>() ?? 0;
            Func<string, bool> match = operacion switch
            {
                0 or 3 => valor => valores.Contains(valor, StringComparer.OrdinalIgnoreCase),
                1 => valor => valor != null && valores.Any(v => valor.Contains(v.Trim('%'), StringComparison.OrdinalIgnoreCase)),
                2 => InRange(valores),
                _ => null
            };
            if (campo == null || match == null)
                return Results.BadRequest(new { msg = $"Condición no soportada: {condition?.ToJsonString()}" });
            documents = documents.Where(d => match(d[campo])).ToList();
        }

        var found = documents.OrderBy(d => d["Fecha"]).ToList();
        var size = rpp > 0 ? rpp.Value : Math.Max(found.Count, 1);
        var page = found.Skip((Math.Max(pag ?? 1, 1) - 1) * size).Take(size).ToList();
        if (page.Count == 0)
            return Results.NoContent();

        var columns = string.IsNullOrWhiteSpace(columnas) ? Columns : columnas.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var data = page.Select(d =>
        {
            var row = new JsonObject();
            foreach (var column in columns)
            {
                var valor = d[column];
                row[column.ToLowerInvariant()] = column.Equals("Total", StringComparison.OrdinalIgnoreCase)
                    && decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out var total)
                    ? JsonValue.Create(total) : JsonValue.Create(valor);
            }
            return row;
        }).ToList();
        return Results.Json(new { data, totalItems = found.Count });
    }

    static Func<string, bool> InRange(List<string> valores)
    {
        if (valores.Count != 2
            || !DateTime.TryParseExact(valores[0], "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var desde)
            || !DateTime.TryParseExact(valores[1], "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var hasta))
            return null;
        return valor => DateTime.TryParse(valor, CultureInfo.InvariantCulture, DateTimeStyles.None, out var fecha)
            && fecha.Date >= desde && fecha.Date <= hasta;
    }

    static async Task<IResult> Metadata(string guidEmpresa, string guidDocumento, HttpRequest request)
    {
        var document = AddStore.FindDocument(guidEmpresa, guidDocumento);
        if (document == null)
            return Results.NotFound(new { msg = $"El documento {guidDocumento} no existe en la empresa {guidEmpresa}" });

        var body = await JsonNode.ParseAsync(request.Body);
        foreach (var item in body?["data"]?.AsArray() ?? [])
        {
            var campo = item?["campo"]?.ToString();
            if (!string.IsNullOrEmpty(campo))
                document.Fields[campo] = item["valor"]?.ToString();
        }
        return Results.Json(new { guiddocument = document["GuidDocument"], msg = "Metadatos actualizados" });
    }

    static IResult ExportZip(string guidEmpresa, string guids)
    {
        var company = AddStore.Find(guidEmpresa);
        var wanted = (guids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        var documents = company?.Snapshot().Where(d => wanted.Contains(d["GuidDocument"])).ToList() ?? [];
        if (documents.Count == 0)
            return Results.NotFound(new { msg = "No se encontraron documentos" });

        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, leaveOpen: true))
        {
            foreach (var document in documents)
            {
                using var entry = archive.CreateEntry(document["UUID"] + ".xml").Open();
                entry.Write(document.Xml);
            }
        }
        return Results.File(zip.ToArray(), "application/zip", "documentos.zip");
    }
}
