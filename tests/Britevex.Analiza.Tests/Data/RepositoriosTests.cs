/*
 * Tests repositories and the session service against a migrated SQLite file from TestDb, with each
 * unit of work opening its own context. The outbox test shows which póliza rows are claimable, in
 * what order and up to what maximum. It also shows that changes to claimed rows are saved by
 * Complete. The cursor test covers lookup by company and direction and uniqueness of that pair.
 * The session test shows one row per email being upserted and then removed by logout.
 */
using Britevex.Analiza.App.Application.Sesiones;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Auth;
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace Britevex.Analiza.Tests.Data;

public class RepositoriosTests
{
    /// <summary>
    /// Builds an outbox row whose identity fields are fixed. Only batch id, status and next attempt
    /// time vary, and those are what claiming looks at.
    /// </summary>
    private static PolizaOutbox Fila(string batch, PolizaOutboxStatus status, DateTime? next) => new()
    {
        BatchId = batch, EmpresaGuid = "E-1", Tenant = "AAA010101AAA", License = "L-1", CompanyLink = "link", Payload = "{}",
        Status = status, NextAttemptAt = next, CreatedAt = DateTime.Now
    };

    [Fact]
    public async Task PolizaOutbox_ClaimsDuePendingRowsInOrderUpToMax_AndTheirChangesSaveOnComplete()
    {
        using var db = new TestDb();
        var ahora = DateTime.Now;
        // This unit of work is disposed without Complete, yet the rows are read later from another
        // one, so AddAsync persists on its own.
        using (var uow = db.NewUnitOfWork())
        {
            await uow.PolizaOutboxRepository.AddAsync(Fila("futuro", PolizaOutboxStatus.Pending, ahora.AddMinutes(5)));
            await uow.PolizaOutboxRepository.AddAsync(Fila("p1", PolizaOutboxStatus.Pending, ahora.AddMinutes(-10)));
            await uow.PolizaOutboxRepository.AddAsync(Fila("enviado", PolizaOutboxStatus.Sent, ahora.AddMinutes(-10)));
            await uow.PolizaOutboxRepository.AddAsync(Fila("enProceso", PolizaOutboxStatus.InProcess, ahora.AddMinutes(-10)));
            await uow.PolizaOutboxRepository.AddAsync(Fila("muerto", PolizaOutboxStatus.Dead, null));
            await uow.PolizaOutboxRepository.AddAsync(Fila("p2", PolizaOutboxStatus.Pending, ahora));
            await uow.PolizaOutboxRepository.AddAsync(Fila("p3", PolizaOutboxStatus.Pending, ahora.AddMinutes(-1)));
        }

        using var drenado = db.NewUnitOfWork();
        // Claimable rows are Pending with NextAttemptAt at or before now. That excludes futuro (+5
        // min) and the Sent, InProcess and Dead rows, leaving p1 (−10 min), p2 (now) and p3 (−1
        // min). With max 2 the result is p1, p2: insertion order, not NextAttemptAt order, which
        // would give p1, p3.
        var pendientes = await drenado.PolizaOutboxRepository.GetClaimablePendingAsync(ahora, 2);
        Assert.Equal(new[] { "p1", "p2" }, pendientes.Select(p => p.BatchId));
        pendientes[0].Status = PolizaOutboxStatus.Sent;
        // Only the row changed in memory is written, so Complete reports 1 affected row and p1,
        // now Sent, drops out.
        Assert.Equal(1, await drenado.Complete());

        using var lectura = db.NewUnitOfWork();
        // p2 was returned by the earlier claim but left untouched, and it is returned again. So
        // being claimed does not by itself take a row out of the Pending set.
        Assert.Equal(new[] { "p2", "p3" }, (await lectura.PolizaOutboxRepository.GetClaimablePendingAsync(ahora, 4)).Select(p => p.BatchId));
    }

    [Fact]
    public async Task CfdiSyncCursor_OnePerCompanyAndDirection()
    {
        using var db = new TestDb();
        using var uow = db.NewUnitOfWork();
        // A cursor is identified by EmpresaGuid together with Direccion.
        await uow.CfdiSyncCursorRepository.AddAsync(new CfdiSyncCursor { EmpresaGuid = "E-1", Tenant = "AAA010101AAA", License = "L-1", Direccion = CfdiSyncDirection.Emitidos, CreatedAt = DateTime.Now });

        var cursor = await uow.CfdiSyncCursorRepository.GetByEmpresaDireccionAsync("E-1", CfdiSyncDirection.Emitidos);
        Assert.Equal("AAA010101AAA", cursor.Tenant);
        Assert.Null(await uow.CfdiSyncCursorRepository.GetByEmpresaDireccionAsync("E-1", CfdiSyncDirection.Recibidos));
        Assert.Null(await uow.CfdiSyncCursorRepository.GetByEmpresaDireccionAsync("E-2", CfdiSyncDirection.Emitidos));

        using var otra = db.NewUnitOfWork();
        // A second cursor for the same company and direction fails with DbUpdateException right at
        // AddAsync. This shows the pair is unique in the schema and that AddAsync saves
        // immediately.
        await Assert.ThrowsAsync<DbUpdateException>(() => otra.CfdiSyncCursorRepository.AddAsync(new CfdiSyncCursor { EmpresaGuid = "E-1", Direccion = CfdiSyncDirection.Emitidos, CreatedAt = DateTime.Now }));
    }

    [Fact]
    public async Task SesionService_UpsertsOneRowPerEmail_AndLogoutDeletesIt()
    {
        using var db = new TestDb();
        // The service receives, besides its own unit of work, a provider that hands out fresh
        // units of work on the same database file.
        using var proveedor = new ServiceCollection().AddScoped<IUnitOfWorkAnaliza>(_ => db.NewUnitOfWork()).BuildServiceProvider();
        using var uow = db.NewUnitOfWork();
        var servicio = new SesionService(uow, NullLogger<SesionService>.Instance, proveedor);
        var vence = DateTime.Now.AddHours(2);

        Assert.True(await servicio.SaveSessionAsync(new IdentityBritevex { Email = "a@b.mx", Expiration = DateTime.Now.AddHours(1) }));
        // A second save for the same email updates the existing row: TotalSesiones becomes 2 and
        // FechaExpiracion takes the later expiration.
        Assert.True(await servicio.SaveSessionAsync(new IdentityBritevex { Email = "a@b.mx", Expiration = vence }));

        using (var lectura = db.NewContext())
        {
            var sesion = Assert.Single(lectura.Sesiones);
            Assert.Equal((2, vence), (sesion.TotalSesiones, sesion.FechaExpiracion));
        }
        // GetSessionAsync takes no email. After logout deletes the only row, it returns null.
        Assert.NotNull(await servicio.GetSessionAsync());
        Assert.True(await servicio.LogoutSessionAsync("a@b.mx"));
        Assert.Null(await servicio.GetSessionAsync());
    }
}
