/*
 * Gives each test its own SQLite file in the temp folder, migrated once in the constructor. Every
 * NewContext and NewUnitOfWork opens a new context on that same file, so saved data written
 * through one is visible through the next.
 */
using Britevex.Analiza.App.Data;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Britevex.Analiza.Tests.Data;

/// <summary>A temporary SQLite file migrated from empty; deleted on dispose.</summary>
public sealed class TestDb : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"analiza-{Guid.NewGuid():N}.sqlite");

    public TestDb()
    {
        using var context = NewContext();
        context.Database.Migrate();
    }

    public BritevexAnalizaDbContext NewContext() =>
        new(new DbContextOptionsBuilder<BritevexAnalizaDbContext>().UseSqlite($"Data Source={_path}").Options);

    public UnitOfWorkAnaliza NewUnitOfWork() => new(NewContext(), NullLoggerFactory.Instance);

    public void Dispose()
    {
        // Pooled SQLite connections can keep the file open, so the pools are cleared before the
        // file is deleted.
        SqliteConnection.ClearAllPools();
        File.Delete(_path);
    }
}
