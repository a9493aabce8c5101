// Stands in for the pólizas side of the Analiza cloud API, the datalake's CfdiUuidSync REST (over Datalake.Docs) and
// the accounting references of the SACI/ADD documents REST (over AddStore).
//   GET  /api/v1/polizas/companies-linked -> [{licenseId, providerId, tenant, addCompanyGuid, companyName, linkedDate, syncDate}]
//   POST /test/polizas/companies-linked {the same} -> links it; an addCompanyGuid the ADD lacks becomes an unlisted ADD
//     company (AddStore.TestCompanies: rfc = tenant, name = companyName).
//   POST /api/v1/polizas (X-Tenant, X-License base64; X-CompanyLink, X-Batch-Id; JSON envelope) -> {batchId, items}; kept:
//     GET /test/polizas?batchId= -> [{batchId, tenant, license, companyLink, authorization, body}]
//   POST /test/polizas/fail?status=500&count=n[&tenant=RFC] -> the next n POSTs (of that tenant) answer that status.
//   GET /api/CfdiUuidSync?rfc&direction=emitidos|recibidos&limit&cursorFecha&cursorUuid&snapshotTs (the other parameters
//     are not read) -> {items: [{tfdUuid, clFecha}], hasNext}: the datalake CFDIs the rfc issued or received, clFecha the
//     CFDI Fecha, after (cursorFecha[, cursorUuid]) and not after snapshotTs, by clFecha then uuid, at most limit.
//   GET {addapi}/documentos/referencias/{guidEmpresa}/{guidDocumento} -> [{guid, fecha, tipodoc, aplicationtype, comment,
//     guidrelacionado}]; 404 unknown document, 500 when made to fail.
//   POST /test/add/{guidEmpresa}/{guidDocumento}/polizas {fecha, comment} -> a póliza (an ADD document, TipoDoc other,
//     Type 0, CancelRegister 0) referenced by that CFDI document, which gets IsAsoContabilidad 1 -> the reference.
//   POST /test/add/{guidEmpresa}/{guidDocumento}/referencias/fail -> reading that document's references answers 500.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;

namespace Britevex.Analiza.StandInServer;

public static class Polizas
{
    const string Documentos = "/saci/storageRestServices/addapi/documentos";

    public record CompanyLinked(string LicenseId, string ProviderId, string Tenant, string AddCompanyGuid, string CompanyName, DateTime? LinkedDate, DateTime? SyncDate);
    record NewPoliza(DateTime? Fecha, string Comment);
    record Batch(string BatchId, string Tenant, string License, string CompanyLink, string Authorization, JsonObject Body);

    static readonly ConcurrentDictionary<string, CompanyLinked> Linked = new(StringComparer.OrdinalIgnoreCase);
    static readonly ConcurrentQueue<Batch> Received = new();
    static readonly object FailLock = new();
    static (int Status, int Count, string Tenant) _fail;

    public static WebApplication MapPolizas(this WebApplication app)
    {
        app.MapGet("/api/v1/polizas/companies-linked", () => Results.Json(Linked.Values));
        app.MapPost("/test/polizas/companies-linked", (CompanyLinked company) =>
        {
            Linked[company.AddCompanyGuid] = company;
            if (AddStore.Find(company.AddCompanyGuid) == null) AddStore.TestCompanies.TryAdd(company.AddCompanyGuid, new AddStore.Company
            {
                Guid = company.AddCompanyGuid, Rfc = company.Tenant, Name = company.CompanyName, DatabaseName = "DB_" + company.Tenant
            });
            return Results.Json(company);
        });
        app.MapPost("/api/v1/polizas", ReceiveBatch);
        app.MapGet("/test/polizas", (string batchId) => Results.Json(Received.Where(r => r.BatchId == batchId)));
        app.MapPost("/test/polizas/fail", (int status, int count, string tenant) =>
        {
            lock (FailLock) _fail = (status, count, tenant);
            return Results.Json(new { status, count, tenant });
        });
        app.MapGet("/api/CfdiUuidSync", CfdiUuidSync);
        app.MapGet(Documentos + "/referencias/{guidEmpresa}/{guidDocumento}", (string guidEmpresa, string guidDocumento) =>
        {
            var document = AddStore.FindDocument(guidEmpresa, guidDocumento);
            if (document == null) return Results.NotFound(new { msg = $"El documento {guidDocumento} no existe en la empresa {guidEmpresa}" });
            if (document.ReferenciasFallan) return Results.Json(new { msg = "No se pudieron leer las referencias" }, statusCode: 500);
            lock (document.Referencias) return Results.Json(document.Referencias.ToList());
        });
        app.MapPost("/test/add/{guidEmpresa}/{guidDocumento}/polizas", (string guidEmpresa, string guidDocumento, NewPoliza poliza) =>
        {
            var document = AddStore.FindDocument(guidEmpresa, guidDocumento);
            if (document == null) return Results.NotFound();
            var fecha = (poliza.Fecha ?? DateTime.Now).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            var guidPoliza = Guid.NewGuid().ToString().ToUpperInvariant();
            var documentPoliza = new AddStore.Document { FileName = guidPoliza };
            foreach (var (campo, valor) in new[] { ("GuidDocument", guidPoliza), ("TipoDoc", "other"), ("Fecha", fecha), ("Type", "0"), ("CancelRegister", "0"), ("Comment", poliza.Comment) })
                documentPoliza.Fields[campo] = valor;
            var company = AddStore.Find(guidEmpresa);
            lock (company.Documents) company.Documents.Add(documentPoliza);
            var referencia = new Dictionary<string, object>
            {
                ["guid"] = Guid.NewGuid().ToString().ToUpperInvariant(), ["fecha"] = fecha, ["tipodoc"] = "other",
                ["aplicationtype"] = "Contabilidad", ["comment"] = poliza.Comment ?? "", ["guidrelacionado"] = guidPoliza
            };
            lock (document.Referencias) document.Referencias.Add(referencia);
            document.Fields["IsAsoContabilidad"] = "1";
            return Results.Json(referencia);
        });
        app.MapPost("/test/add/{guidEmpresa}/{guidDocumento}/referencias/fail", (string guidEmpresa, string guidDocumento) =>
        {
            var document = AddStore.FindDocument(guidEmpresa, guidDocumento);
            if (document == null) return Results.NotFound();
            document.ReferenciasFallan = true;
            return Results.Ok();
        });
        return app;
    }

    static async Task<IResult> ReceiveBatch(HttpRequest request)
    {
        var tenant = Cloud.Tenant(request);
        lock (FailLock)
        {
            if (_fail.Count > 0 && (_fail.Tenant == null || _fail.Tenant == tenant))
            {
                _fail.Count--;
                return Results.Json(new { message = $"Falla de prueba {_fail.Status}" }, statusCode: _fail.Status);
            }
        }
        if (await JsonNode.ParseAsync(request.Body) is not JsonObject body) return Results.BadRequest(new { message = "JSON no válido" });
        var batchId = request.Headers["X-Batch-Id"].ToString();
        Received.Enqueue(new Batch(batchId, tenant, Cloud.License(request), request.Headers["X-CompanyLink"].ToString(),
            request.Headers.Authorization.ToString(), body));
        return Results.Json(new { batchId, items = (body["items"] as JsonArray)?.Count ?? 0 });
    }

    static IResult CfdiUuidSync(string rfc, string direction, int? limit, DateTime? cursorFecha, string cursorUuid, DateTime? snapshotTs)
    {
        var emitidos = string.Equals(direction, "emitidos", StringComparison.OrdinalIgnoreCase);
        var all = Datalake.Docs.Values
            .Where(d => string.Equals(emitidos ? d.EmisorRfc : d.ReceptorRfc, rfc, StringComparison.OrdinalIgnoreCase))
            .Where(d => cursorFecha == null || d.Fecha > cursorFecha
                || (cursorUuid != null && d.Fecha == cursorFecha && string.Compare(d.Uuid, cursorUuid, StringComparison.OrdinalIgnoreCase) > 0))
            .Where(d => snapshotTs == null || d.Fecha <= snapshotTs)
            .OrderBy(d => d.Fecha).ThenBy(d => d.Uuid, StringComparer.OrdinalIgnoreCase)
            .ToList();
        var page = all.Take(limit > 0 ? limit.Value : all.Count).ToList();
        return Results.Json(new { items = page.Select(d => new { tfdUuid = d.Uuid, clFecha = d.Fecha }), hasNext = page.Count < all.Count });
    }
}
