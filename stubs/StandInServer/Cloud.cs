// Stands in for the Analiza cloud API (ApiAnalizaOptions.ApiUrlBase) less sync-jobs, JIT downloads and pólizas.
// Headers: X-Tenant = base64(RFC or tenant), X-License = base64(licenseId); the tenant scopes what is listed.
//   POST api/v1/cfdi/upload | api/v1/anexo24/upload (multipart: "fileIndexes" texts, "files" .zip or .xml)
//   POST api/Cfdi/upload-zip-stream[?jobId=..] (multipart file(s))
//     -> [{success, message, idArchivoCargado, nombre, tipoArchivo, estandarArchivo, tamanio, hash, estatus, fechaAlta,
//     fileIndexInRequest}] one per file; every CFDI XML in a CFDI upload goes to the datalake (Datalake.Store);
//     a CFDI file holding none -> success false.
//   GET api/v1/cfdi/files | api/v1/anexo24/files ?pageIndex(0-based)&pageSize&search(in nombre)&date(yyyy-MM-dd of
//     fechaAlta)&documentType(tipoArchivo)&sort(field, "-" first for descending; default -fechaAlta)
//     -> {totalRecords, data: [file as above], success}
//   GET api/v1/cfdi/files/{id} | api/v1/anexo24/files/{id} -> the uploaded file itself
//   POST api/v1/Add/companies-synchronization {companies: [{name, rfc, companyGuid, databaseName, isActive}], macAddress}
//     -> {success, message, totalReceived, newCompanies, updatedCompanies, syncTimestamp};
//     GET /test/companies-synchronization -> {macAddress, companies} as last received.
//   POST api/v1/add/synchronization AddSynchronizationRequest -> {id, companyGuid, year, month, tenant, licenseId,
//     estado, fechaCreacion, uuids (UuidsFaltantesAdd), presigneds [{uuid, presigned}] for those the datalake holds,
//     detalles [{id, sincId, sistema ADD|DLK, esEmitido, esVigente, ingresos, egresos, pagos, nominas}]}
//   GET api/v1/indicador/globales -> [{tipoComprobante, vigentes, cancelados, total}] over the tenant's datalake CFDIs
//   POST api/v1/indicador/personal {..} -> the same object with an "id"; GET api/v1/indicador/personales -> the tenant's.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Britevex.Analiza.StandInServer;

public static class Cloud
{
    public class UploadedFile
    {
        public Guid IdArchivoCargado { get; set; }
        public string Nombre { get; set; }
        public string TipoArchivo { get; set; }
        public string EstandarArchivo { get; set; }
        public int Tamanio { get; set; }
        public string Hash { get; set; }
        public string Estatus { get; set; }
        public DateTime FechaAlta { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
        public string FileIndexInRequest { get; set; }
        internal string Tenant, JobId;
        internal byte[] Content;
    }

    public record SyncCompany(string Name, string Rfc, string CompanyGuid, string DatabaseName, bool IsActive);
    record CompaniesSync(List<SyncCompany> Companies, string MacAddress);

    static readonly ConcurrentBag<UploadedFile> Files = new();
    static readonly ConcurrentDictionary<string, SyncCompany> Companies = new(StringComparer.OrdinalIgnoreCase);
    static string _macAddress;
    static readonly ConcurrentBag<(string Tenant, JsonObject Indicator)> Indicators = new();

    public static string Tenant(HttpRequest request) => Decode(request.Headers["X-Tenant"]);
    public static string License(HttpRequest request) => Decode(request.Headers["X-License"]);

    static string Decode(string value)
    {
        if (string.IsNullOrEmpty(value)) return null;
        try { return Encoding.UTF8.GetString(Convert.FromBase64String(value)); } catch (FormatException) { return value; }
    }

    public static WebApplication MapCloud(this WebApplication app)
    {
        app.MapPost("/api/v1/cfdi/upload", (HttpRequest r) => Upload(r, "CFDI"));
        app.MapPost("/api/v1/anexo24/upload", (HttpRequest r) => Upload(r, "ANEXO24"));
        app.MapPost("/api/Cfdi/upload-zip-stream", (HttpRequest r) => Upload(r, "CFDI"));
        app.MapGet("/api/v1/cfdi/files", (HttpRequest r) => List(r, "CFDI"));
        app.MapGet("/api/v1/anexo24/files", (HttpRequest r) => List(r, "ANEXO24"));
        app.MapGet("/api/v1/cfdi/files/{id:guid}", (Guid id) => FileById(id, "CFDI"));
        app.MapGet("/api/v1/anexo24/files/{id:guid}", (Guid id) => FileById(id, "ANEXO24"));
        app.MapPost("/api/v1/Add/companies-synchronization", CompaniesSynchronization);
        app.MapGet("/test/companies-synchronization", () => Results.Json(new { macAddress = _macAddress, companies = Companies.Values }));
        app.MapPost("/api/v1/add/synchronization", AddSynchronization);
        app.MapGet("/api/v1/indicador/globales", GlobalIndicators);
        app.MapGet("/api/v1/indicador/personales", (HttpRequest r) =>
            Results.Json(Indicators.Where(i => i.Tenant == Tenant(r)).Select(i => i.Indicator)));
        app.MapPost("/api/v1/indicador/personal", async (HttpRequest r) =>
        {
            if (await JsonNode.ParseAsync(r.Body) is not JsonObject indicator) return Results.BadRequest();
            indicator["id"] = Guid.NewGuid().ToString();
            Indicators.Add((Tenant(r), indicator));
            return Results.Json(indicator);
        });
        return app;
    }

    static async Task<IResult> Upload(HttpRequest request, string estandar)
    {
        var parts = new List<(string Name, byte[] Bytes, string Index)>();
        if (request.HasFormContentType)
        {
            var form = await request.ReadFormAsync();
            var indexes = form["fileIndexes"];
            for (int i = 0; i < form.Files.Count; i++)
            {
                using var buffer = new MemoryStream();
                await form.Files[i].CopyToAsync(buffer);
                parts.Add((form.Files[i].FileName.Trim('"', '\\', '/'), buffer.ToArray(), i < indexes.Count ? indexes[i] : null));
            }
        }
        if (parts.Count == 0) return Results.BadRequest(new { success = false, message = "No se recibieron archivos" });

        var results = new List<UploadedFile>();
        foreach (var (name, bytes, index) in parts)
        {
            int cfdis = estandar == "CFDI" ? Xmls(name, bytes).Count(xml => Datalake.Store(xml) != null) : 0;
            var ok = bytes.Length > 0 && (estandar != "CFDI" || cfdis > 0);
            var file = new UploadedFile
            {
                IdArchivoCargado = Guid.NewGuid(),
                Nombre = name,
                TipoArchivo = Path.GetExtension(name).TrimStart('.').ToUpperInvariant(),
                EstandarArchivo = estandar,
                Tamanio = bytes.Length,
                Hash = Convert.ToHexStringLower(SHA256.HashData(bytes)),
                Estatus = ok ? "Recibido" : "Erroneo",
                FechaAlta = DateTime.Now,
                Success = ok,
                Message = estandar == "CFDI" ? (ok ? $"{cfdis} CFDI recibidos" : "El archivo no contiene CFDI válidos") : (ok ? "Archivo recibido" : "Archivo vacío"),
                FileIndexInRequest = index,
                Tenant = Tenant(request),
                JobId = request.Query["jobId"],
                Content = bytes
            };
            if (ok) Files.Add(file);
            results.Add(file);
        }
        return Results.Json(results);
    }

    static IEnumerable<byte[]> Xmls(string name, byte[] bytes)
    {
        if (!name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
        {
            yield return bytes;
            yield break;
        }
        ZipArchive zip;
        try { zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read); } catch (InvalidDataException) { yield break; }
        using (zip)
            foreach (var entry in zip.Entries.Where(e => e.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)))
            {
                using var buffer = new MemoryStream();
                using (var stream = entry.Open()) stream.CopyTo(buffer);
                yield return buffer.ToArray();
            }
    }

    static IResult List(HttpRequest request, string estandar)
    {
        var q = request.Query;
        var tenant = Tenant(request);
        IEnumerable<UploadedFile> files = Files.Where(f => f.EstandarArchivo == estandar && f.Tenant == tenant);
        if (!string.IsNullOrEmpty(q["search"])) files = files.Where(f => f.Nombre.Contains(q["search"], StringComparison.OrdinalIgnoreCase));
        if (DateTime.TryParse(q["date"], out var date)) files = files.Where(f => f.FechaAlta.Date == date.Date);
        if (!string.IsNullOrEmpty(q["documentType"])) files = files.Where(f => string.Equals(f.TipoArchivo, q["documentType"], StringComparison.OrdinalIgnoreCase));
        var sort = string.IsNullOrEmpty(q["sort"]) ? "-fechaAlta" : q["sort"].ToString();
        Func<UploadedFile, object> key = sort.TrimStart('-').ToLowerInvariant() switch
        {
            "nombre" => f => f.Nombre,
            "tamanio" => f => f.Tamanio,
            "estatus" => f => f.Estatus,
            _ => f => f.FechaAlta
        };
        var all = (sort.StartsWith('-') ? files.OrderByDescending(key) : files.OrderBy(key)).ToList();
        int.TryParse(q["pageIndex"], out var pageIndex);
        int.TryParse(q["pageSize"], out var pageSize);
        var page = pageSize > 0 ? all.Skip(pageIndex * pageSize).Take(pageSize).ToList() : all;
        return Results.Json(new { totalRecords = all.Count, data = page, success = true });
    }

    static IResult FileById(Guid id, string estandar)
    {
        var file = Files.FirstOrDefault(f => f.IdArchivoCargado == id && f.EstandarArchivo == estandar);
        return file == null ? Results.NotFound() : Results.File(file.Content, "application/octet-stream", file.Nombre);
    }

    static async Task<IResult> CompaniesSynchronization(HttpRequest request)
    {
        var sync = await request.ReadFromJsonAsync<CompaniesSync>();
        if (sync?.Companies == null) return Results.BadRequest(new { success = false, message = "companies es requerido" });
        int nuevas = 0, actualizadas = 0;
        foreach (var company in sync.Companies)
        {
            if (Companies.ContainsKey(company.CompanyGuid ?? "")) actualizadas++; else nuevas++;
            Companies[company.CompanyGuid ?? ""] = company;
        }
        _macAddress = sync.MacAddress;
        return Results.Json(new
        {
            success = true,
            message = $"{sync.Companies.Count} empresas sincronizadas",
            totalReceived = sync.Companies.Count,
            newCompanies = nuevas,
            updatedCompanies = actualizadas,
            syncTimestamp = DateTime.UtcNow
        });
    }

    static async Task<IResult> AddSynchronization(HttpRequest request)
    {
        var body = await JsonNode.ParseAsync(request.Body) as JsonObject;
        if (body == null) return Results.BadRequest();
        int Count(string name) => body.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.GetValue<int>() ?? 0;
        string Text(string name) => body.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString();
        var uuids = (body.FirstOrDefault(p => string.Equals(p.Key, "UuidsFaltantesAdd", StringComparison.OrdinalIgnoreCase)).Value as JsonArray)
            ?.Select(u => u.ToString()).ToList() ?? new List<string>();
        var id = Guid.NewGuid().ToString();
        var detalles = new List<object>();
        foreach (var cancelados in new[] { "", "Cancelados" })
            foreach (var direccion in new[] { "Emitidos", "Recibidos" })
                foreach (var sistema in new[] { "Add", "Dlk" })
                    detalles.Add(new
                    {
                        id = Guid.NewGuid().ToString(),
                        sincId = id,
                        sistema = sistema.ToUpperInvariant(),
                        esEmitido = direccion == "Emitidos",
                        esVigente = cancelados == "",
                        ingresos = Count($"{cancelados}{direccion}Ingresos{sistema}"),
                        egresos = Count($"{cancelados}{direccion}Egresos{sistema}"),
                        pagos = Count($"{cancelados}{direccion}Pagos{sistema}"),
                        nominas = Count($"{cancelados}{direccion}Nominas{sistema}")
                    });
        return Results.Json(new
        {
            id,
            companyGuid = Text("CompanyGuid"),
            year = Count("Year"),
            month = Count("Month"),
            tenant = Tenant(request),
            licenseId = License(request),
            estado = true,
            fechaCreacion = DateTime.UtcNow,
            uuids,
            presigneds = uuids.Where(u => Datalake.Docs.ContainsKey(u))
                .Select(u => new { uuid = u, presigned = S3.Presign(request, u) }),
            detalles
        });
    }

    static IResult GlobalIndicators(HttpRequest request) =>
        Results.Json(Datalake.OfRfc(Tenant(request)).GroupBy(d => d.TipoComprobante).OrderBy(g => g.Key).Select(g => new
        {
            tipoComprobante = g.Key,
            vigentes = g.Count(d => d.Vigente),
            cancelados = g.Count(d => !d.Vigente),
            total = g.Where(d => d.Vigente).Sum(d => d.Total)
        }));
}
