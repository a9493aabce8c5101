// Stands in for the cloud's sync-jobs backend: jobs a test creates for a company and period, the differences and
// progress the desktop worker reports, and the status that follows from them. Every {job} route takes the job id
// as a last path segment (…/update-status/{jobId}); writes accept POST or PATCH.
//   POST /test/sync-jobs {companyName, addCompanyGuid, rfc, licenseId, startDate, endDate[, status]} -> the job (CREATED)
//   POST api/v1/sync-jobs/get-pending-sync-jobs {availableAddCompanyIds: ["guid",..]} -> {success, jobs: [{jobId, status, createdAt, companyInfo {companyName,
//     addCompanyGuid, rfc, licenseId}, syncPeriod {startDate, endDate}}]}: CREATED and PENDING jobs of those companies
//     (all when none is named), READY and IN_PROGRESS jobs of any company (the desktop fails those its ADD lacks).
//   {job} update-status {status, updatedBy, startedAt, completedAt, reason, assignedWorkerId, workerVersion}
//   {job} add-differences {diferencias: [{uuid, sistema, tipoComprobante, vigente, ...}], summary {totalDiferencias, ..}}:
//     kept by uuid+sistema; DATALAKE rows the datalake holds get a presigned URL. A CREATED job with no differences
//     at all becomes COMPLETED; once it holds summary.totalDiferencias rows it becomes READY.
//   {job} update-differences-progress {updates: [{uuid, status, errorMessage, processedAt, vigente, idArchivoCargado}]}
//     -> {success, message, updatedCount, notFoundCount, notFoundIds, progress {total, processed, successful, failed,
//     pending, percentage}}
//   {job} update-add-statistics {..} -> kept as sent.
//   {job} summary-verification {addSummary: [{tipoComprobante, vigente, esEmitido, total}], datalakeSummary, ..}:
//     compared with the datalake's own count for the job's RFC and period -> {success, status, coincide, diferencias};
//     an IN_PROGRESS job becomes COMPLETED.
//   GET {job} get-sync-job -> the whole job with its differences, summaries, statistics and progress.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Britevex.Analiza.StandInServer;

public static class SyncJobs
{
    const string Base = "/api/v1/sync-jobs/";
    static readonly string[] Writes = ["POST", "PATCH"];
    static readonly string[] OpenStatuses = ["CREATED", "READY", "IN_PROGRESS", "PENDING"];

    public record CompanyInfo(string CompanyName, string AddCompanyGuid, string Rfc, string LicenseId);
    public record SyncPeriod(DateTime StartDate, DateTime EndDate);
    public record Breakdown(string TipoComprobante, bool Vigente, bool EsEmitido, int Total);
    record NewJob(string CompanyName, string AddCompanyGuid, string Rfc, string LicenseId, DateTime StartDate, DateTime EndDate, string Status);
    record StatusUpdate(string Status, string UpdatedBy, DateTime? StartedAt, DateTime? CompletedAt, string Reason, string AssignedWorkerId, string WorkerVersion);
    record DifferencesRequest(List<Difference> Diferencias, JsonObject Summary);
    record ProgressRequest(List<Difference> Updates);
    record Verification(List<Breakdown> AddSummary, List<Breakdown> DatalakeSummary, string AssignedWorkerId, string WorkerVersion);

    public class Difference
    {
        public string Uuid { get; set; }
        public string TipoComprobante { get; set; }
        public DateTime Fecha { get; set; }
        public string RfcEmisor { get; set; }
        public string NombreEmisor { get; set; }
        public string RfcReceptor { get; set; }
        public string NombreReceptor { get; set; }
        public decimal Total { get; set; }
        public bool Vigente { get; set; }
        public string Sistema { get; set; }
        public string PresignedUrl { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public string IdArchivoCargado { get; set; }
        public string NoCertificado { get; set; }
        public bool MetadataOnly { get; set; }
        public DateTime? ProcessedAt { get; set; }
    }

    public class Job
    {
        public Guid JobId { get; init; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; init; }
        public CompanyInfo CompanyInfo { get; init; }
        public SyncPeriod SyncPeriod { get; init; }
        public DateTime? StartedAt { get; set; }
        public DateTime? CompletedAt { get; set; }
        public string Reason { get; set; }
        public string UpdatedBy { get; set; }
        public string AssignedWorkerId { get; set; }
        public string WorkerVersion { get; set; }
        public List<Difference> Differences { get; } = new();
        public JsonObject Summary { get; set; }
        public JsonNode AddStatistics { get; set; }
        public object SummaryVerification { get; set; }
        public List<string> History { get; } = new();
        public object Progress
        {
            get
            {
                int total = Differences.Count, ok = Differences.Count(d => d.Status == "SUCCESS"), failed = Differences.Count(d => d.Status == "FAILED");
                return new
                {
                    total, processed = ok + failed, successful = ok, failed, pending = total - ok - failed,
                    percentage = total == 0 ? 100.0 : Math.Round((ok + failed) * 100.0 / total, 2)
                };
            }
        }

        public void SetStatus(string status, string by)
        {
            Status = status;
            History.Add($"{DateTime.UtcNow:O} {status} {by}");
        }
    }

    public static readonly ConcurrentDictionary<Guid, Job> Jobs = new();

    public static WebApplication MapSyncJobs(this WebApplication app)
    {
        app.MapPost("/test/sync-jobs", async (HttpRequest request) =>
        {
            var n = await request.ReadFromJsonAsync<NewJob>();
            var job = new Job
            {
                JobId = Guid.NewGuid(), CreatedAt = DateTime.UtcNow,
                CompanyInfo = new CompanyInfo(n.CompanyName, n.AddCompanyGuid, n.Rfc, n.LicenseId),
                SyncPeriod = new SyncPeriod(n.StartDate, n.EndDate)
            };
            job.SetStatus(n.Status ?? "CREATED", "test");
            Jobs[job.JobId] = job;
            return Results.Json(Slim(job));
        });
        app.MapPost(Base + "get-pending-sync-jobs", PendingJobs);
        MapJob(app, "update-status", Writes, UpdateStatus);
        MapJob(app, "add-differences", Writes, AddDifferences);
        MapJob(app, "update-differences-progress", Writes, UpdateProgress);
        MapJob(app, "update-add-statistics", Writes, async (job, request) =>
        {
            var stats = await JsonNode.ParseAsync(request.Body);
            lock (job) job.AddStatistics = stats;
            return Results.Json(new { success = true, jobId = job.JobId });
        });
        MapJob(app, "summary-verification", Writes, SummaryVerification);
        MapJob(app, "get-sync-job", ["GET"], (job, _) => { lock (job) return Task.FromResult(Results.Json(job)); });
        return app;
    }

    static void MapJob(WebApplication app, string name, string[] verbs, Func<Job, HttpRequest, Task<IResult>> handler)
    {
        app.MapMethods(Base + name + "/{jobId:guid}", verbs, (Guid jobId, HttpRequest request) =>
            Jobs.TryGetValue(jobId, out var job) ? handler(job, request)
                : Task.FromResult(Results.NotFound(new { success = false, message = $"Job {jobId} no encontrado" })));
    }

    static object Slim(Job job) => new { job.JobId, job.Status, job.CreatedAt, job.CompanyInfo, job.SyncPeriod };

    static async Task<IResult> PendingJobs(HttpRequest request)
    {
        var body = await JsonNode.ParseAsync(request.Body);
        var guids = body?["availableAddCompanyIds"]?.AsArray().Select(g => g.ToString()).ToList() ?? new();
        var jobs = Jobs.Values.Where(j => OpenStatuses.Contains(j.Status)
                && (guids.Count == 0 || j.Status is "READY" or "IN_PROGRESS" || guids.Contains(j.CompanyInfo.AddCompanyGuid, StringComparer.OrdinalIgnoreCase)))
            .OrderBy(j => j.CreatedAt).Select(Slim).ToList();
        return Results.Json(new { success = true, jobs });
    }

    static async Task<IResult> UpdateStatus(Job job, HttpRequest request)
    {
        var u = await request.ReadFromJsonAsync<StatusUpdate>();
        if (string.IsNullOrEmpty(u?.Status)) return Results.BadRequest(new { success = false, message = "Status es requerido" });
        lock (job)
        {
            job.SetStatus(u.Status, u.UpdatedBy);
            job.UpdatedBy = u.UpdatedBy;
            job.StartedAt = u.StartedAt ?? job.StartedAt;
            job.CompletedAt = u.CompletedAt ?? job.CompletedAt;
            job.Reason = u.Reason ?? job.Reason;
            job.AssignedWorkerId = u.AssignedWorkerId ?? job.AssignedWorkerId;
            job.WorkerVersion = u.WorkerVersion ?? job.WorkerVersion;
            return Results.Json(new { success = true, jobId = job.JobId, status = job.Status });
        }
    }

    static async Task<IResult> AddDifferences(Job job, HttpRequest request)
    {
        var body = await request.ReadFromJsonAsync<DifferencesRequest>();
        if (body == null) return Results.BadRequest();
        lock (job)
        {
            foreach (var d in body.Diferencias ?? new())
            {
                if (d.Sistema == "DATALAKE" && Datalake.Docs.ContainsKey(d.Uuid ?? ""))
                    d.PresignedUrl = S3.Presign(request, d.Uuid);
                job.Differences.RemoveAll(x => string.Equals(x.Uuid, d.Uuid, StringComparison.OrdinalIgnoreCase) && x.Sistema == d.Sistema);
                job.Differences.Add(d);
            }
            job.Summary = body.Summary ?? job.Summary;
            var expected = body.Summary?["totalDiferencias"]?.GetValue<int>() ?? job.Differences.Count;
            if (job.Status == "CREATED" && job.Differences.Count == 0 && expected == 0)
            {
                job.SetStatus("COMPLETED", "add-differences");
                job.CompletedAt = DateTime.UtcNow;
            }
            else if (job.Status == "CREATED" && job.Differences.Count >= expected)
                job.SetStatus("READY", "add-differences");
            return Results.Json(new { success = true, jobId = job.JobId, received = body.Diferencias?.Count ?? 0, totalStored = job.Differences.Count, status = job.Status });
        }
    }

    static async Task<IResult> UpdateProgress(Job job, HttpRequest request)
    {
        var body = await request.ReadFromJsonAsync<ProgressRequest>();
        if (body?.Updates == null) return Results.BadRequest(new { success = false, message = "Updates es requerido" });
        lock (job)
        {
            var notFound = new List<string>();
            int updated = 0;
            foreach (var u in body.Updates)
            {
                var matches = job.Differences.Where(d => string.Equals(d.Uuid, u.Uuid, StringComparison.OrdinalIgnoreCase)).ToList();
                if (matches.Count == 0) notFound.Add(u.Uuid);
                foreach (var d in matches)
                {
                    d.Status = u.Status;
                    d.ErrorMessage = u.ErrorMessage;
                    d.ProcessedAt = u.ProcessedAt;
                    d.Vigente = u.Vigente;
                    d.IdArchivoCargado = u.IdArchivoCargado ?? d.IdArchivoCargado;
                    updated++;
                }
            }
            return Results.Json(new
            {
                success = true, message = $"{updated} diferencias actualizadas", updatedCount = updated,
                notFoundCount = notFound.Count, notFoundIds = notFound, progress = job.Progress
            });
        }
    }

    static async Task<IResult> SummaryVerification(Job job, HttpRequest request)
    {
        var body = await request.ReadFromJsonAsync<Verification>();
        if (body == null) return Results.BadRequest();
        var rfc = job.CompanyInfo.Rfc;
        var end = job.SyncPeriod.EndDate.Date.AddDays(1);
        var datalake = Datalake.OfRfc(rfc).Where(d => d.Fecha >= job.SyncPeriod.StartDate.Date && d.Fecha < end)
            .GroupBy(d => (d.TipoComprobante, d.Vigente, EsEmitido: string.Equals(d.EmisorRfc, rfc, StringComparison.OrdinalIgnoreCase)))
            .ToDictionary(g => g.Key, g => g.Count());
        var add = (body.AddSummary ?? new()).GroupBy(b => (b.TipoComprobante, b.Vigente, b.EsEmitido)).ToDictionary(g => g.Key, g => g.Sum(b => b.Total));
        var diferencias = datalake.Keys.Union(add.Keys)
            .Where(k => datalake.GetValueOrDefault(k) != add.GetValueOrDefault(k))
            .Select(k => new { tipoComprobante = k.TipoComprobante, vigente = k.Vigente, esEmitido = k.EsEmitido, add = add.GetValueOrDefault(k), datalake = datalake.GetValueOrDefault(k) })
            .ToList();
        lock (job)
        {
            job.SummaryVerification = new { body.AddSummary, body.DatalakeSummary, coincide = diferencias.Count == 0, diferencias };
            job.AssignedWorkerId = body.AssignedWorkerId ?? job.AssignedWorkerId;
            job.WorkerVersion = body.WorkerVersion ?? job.WorkerVersion;
            if (job.Status == "IN_PROGRESS")
            {
                job.SetStatus("COMPLETED", "summary-verification");
                job.CompletedAt = DateTime.UtcNow;
            }
            return Results.Json(new { success = true, jobId = job.JobId, status = job.Status, coincide = diferencias.Count == 0, diferencias });
        }
    }
}
