// Stands in for the cloud's JIT download sessions: the desktop names the UUIDs of a sync job it needs, then pages
// through them, each item carrying an S3 presigned URL (S3.cs) made when the page is served.
//   POST /api/v1/download/init/{jobId} {uuids: [..]} -> {requestId, status, message}; further calls for a job whose
//     session is still ACTIVE add to that session (same requestId). Every item gets the next id of one running counter.
//   GET /api/v1/download/next-batch?requestId=&lastId=&pageSize= -> {items: [{uuid, url, id}], hasMore, lastId}:
//     the items after lastId in id order; the session turns COMPLETED once its last item is served. Unknown -> 404.
//   GET /api/v1/Download/Pending/{jobId} -> [{requestId, status, jobId, createdAt, progress (% served)}]; none -> 404.
using System.Collections.Concurrent;

namespace Britevex.Analiza.StandInServer;

public static class Jit
{
    record InitRequest(List<string> Uuids);

    class Session
    {
        public string RequestId, JobId, Status = "ACTIVE";
        public DateTime CreatedAt = DateTime.UtcNow;
        public readonly List<(long Id, string Uuid)> Items = new();
        public long Served;
        public int Progress => Items.Count == 0 ? 100 : Items.Count(i => i.Id <= Served) * 100 / Items.Count;
    }

    static readonly ConcurrentDictionary<string, Session> Sessions = new(StringComparer.OrdinalIgnoreCase);
    static long _nextId;

    public static WebApplication MapJit(this WebApplication app)
    {
        app.MapPost("/api/v1/download/init/{jobId}", async (string jobId, HttpRequest request) =>
        {
            var body = await request.ReadFromJsonAsync<InitRequest>();
            if (body?.Uuids == null || body.Uuids.Count == 0)
                return Results.BadRequest(new { requestId = (string)null, status = "FAILED", message = "uuids es requerido" });
            lock (Sessions)
            {
                var session = Sessions.Values.FirstOrDefault(s => s.JobId == jobId && s.Status == "ACTIVE")
                    ?? new Session { RequestId = Guid.NewGuid().ToString(), JobId = jobId };
                Sessions[session.RequestId] = session;
                var known = session.Items.Select(i => i.Uuid).ToHashSet(StringComparer.OrdinalIgnoreCase);
                foreach (var uuid in body.Uuids.Where(known.Add))
                    session.Items.Add((Interlocked.Increment(ref _nextId), uuid));
                return Results.Json(new { requestId = session.RequestId, status = session.Status, message = $"{session.Items.Count} documentos en la sesión" });
            }
        });
        app.MapGet("/api/v1/download/next-batch", (string requestId, long lastId, int pageSize, HttpRequest request) =>
        {
            if (!Sessions.TryGetValue(requestId ?? "", out var session)) return Results.NotFound();
            if (pageSize <= 0) return Results.BadRequest();
            lock (Sessions)
            {
                var after = session.Items.Where(i => i.Id > lastId).OrderBy(i => i.Id).ToList();
                var page = after.Take(pageSize).ToList();
                if (page.Count > 0) session.Served = Math.Max(session.Served, page[^1].Id);
                var hasMore = after.Count > page.Count;
                if (!hasMore) session.Status = "COMPLETED";
                return Results.Json(new
                {
                    items = page.Select(i => new { uuid = i.Uuid, url = S3.Presign(request, i.Uuid), id = i.Id }),
                    hasMore,
                    lastId = page.Count > 0 ? page[^1].Id : lastId
                });
            }
        });
        app.MapGet("/api/v1/Download/Pending/{jobId}", (string jobId) =>
        {
            lock (Sessions)
            {
                var list = Sessions.Values.Where(s => s.JobId == jobId).OrderBy(s => s.CreatedAt)
                    .Select(s => new { requestId = s.RequestId, status = s.Status, jobId = s.JobId, createdAt = s.CreatedAt, progress = s.Progress }).ToList();
                return list.Count == 0 ? Results.NotFound() : Results.Json(list);
            }
        });
        return app;
    }
}
