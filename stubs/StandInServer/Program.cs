// Stand-in server: one local process on 127.0.0.1:9080 that answers for every outside server the program
// calls (SACI/ADD, the Analiza cloud API, its datalake, S3 presigned URLs, the identity provider).
// State lives in memory; every answer is computed from what it was given.
using Britevex.Analiza.StandInServer;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:9080");
var app = builder.Build();
app.MapGet("/", () => "ok");
app.MapSaci();
app.MapIdentity();
app.MapCloud();
app.MapDatalake();
app.MapSyncJobs();
app.MapJit();
app.MapS3();
app.MapPolizas();
app.Run();
