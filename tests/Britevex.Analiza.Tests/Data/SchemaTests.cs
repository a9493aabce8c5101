/*
 * Applies every migration to an empty SQLite file and checks that the resulting schema matches the
 * current EF model. It also checks that the initial migration is the first one applied, and that
 * every mapped table and view can be queried and starts empty.
 */
using Microsoft.EntityFrameworkCore;

namespace Britevex.Analiza.Tests.Data;

public class SchemaTests
{
    [Fact]
    public async Task Migrate_FromEmpty_MatchesModelAndEveryTableAndViewReads()
    {
        using var db = new TestDb();
        using var context = db.NewContext();

        // This is true when the model differs from the latest migration snapshot, so a model
        // change without a matching migration fails here.
        Assert.False(context.Database.HasPendingModelChanges());
        Assert.Equal("20250109000000_InitialCreate", context.Database.GetAppliedMigrations().First());

        Assert.Empty(await context.Sesiones.ToListAsync());
        Assert.Empty(await context.MetadataFiles.ToListAsync());
        Assert.Empty(await context.IntegrationFiles.ToListAsync());
        Assert.Empty(await context.Sincronizaciones.ToListAsync());
        Assert.Empty(await context.SincronizacionDetalles.ToListAsync());
        Assert.Empty(await context.SincronizacionDocs.ToListAsync());
        Assert.Empty(await context.SincronizacionSummaries.ToListAsync());
        Assert.Empty(await context.LastFilesUploaded.ToListAsync());
        Assert.Empty(await context.LastUploadExecutionSummary.ToListAsync());
        Assert.Empty(await context.PolizaOutbox.ToListAsync());
        Assert.Empty(await context.CfdiSyncCursor.ToListAsync());
    }
}
