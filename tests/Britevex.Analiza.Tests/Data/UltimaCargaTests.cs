/*
 * Checks the two views over uploaded metadata files: the list of last uploaded files and the
 * summary of the last upload. Both look only at the newest batch. The summary reports per-status
 * counts, a total, a load date truncated to the minute and the common error.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.Tests.Data;

public class UltimaCargaTests
{
    /// <summary>
    /// Index repeats the hash and CreateAt is one minute before EndAt; per test, only the hash,
    /// batch, status, end time and error vary.
    /// </summary>
    private static MetadataFile Archivo(string hash, string batch, FileStatus status, DateTime endAt, string error = null) => new()
    {
        Hash = hash, BatchId = batch, Status = status, FileType = FileType.Cfdi, EndAt = endAt, ErrorMessage = error,
        Index = hash, TenantId = "AAA010101AAA", LicenseId = "L-1", Name = $"{hash}.xml", ProcessingPath = "/tmp/p", FinalPath = $"/tmp/f/{hash}.xml",
        CreateAt = endAt.AddMinutes(-1)
    };

    [Fact]
    public async Task Views_ListAndSummarizeOnlyTheNewestBatch()
    {
        using var db = new TestDb();
        using (var uow = db.NewUnitOfWork())
        {
            await uow.MetadataFileRepository.AddAsync(Archivo("a1", "B1", FileStatus.Listo, new DateTime(2025, 1, 10, 9, 0, 0)));
            await uow.MetadataFileRepository.AddAsync(Archivo("b1", "B2", FileStatus.Listo, new DateTime(2025, 1, 13, 21, 25, 10)));
            await uow.MetadataFileRepository.AddAsync(Archivo("b2", "B2", FileStatus.Erroneo, new DateTime(2025, 1, 13, 21, 25, 30), "Sin timbre"));
            await uow.MetadataFileRepository.AddAsync(Archivo("b3", "B2", FileStatus.Erroneo, new DateTime(2025, 1, 13, 21, 25, 40), "Sin timbre"));
        }

        using var lectura = db.NewUnitOfWork();
        var archivos = await lectura.LastFilesUploadedRepository.GetAsync();
        // Only the files of batch B2 are listed, and a1 from the older batch B1 is left out.
        Assert.Equal(new[] { "b1.xml", "b2.xml", "b3.xml" }, archivos.Select(a => a.Archivo).OrderBy(a => a));
        var b2 = archivos.Single(a => a.Archivo == "b2.xml");
        // The view exposes status and file type as their enum names.
        Assert.Equal(("Erroneo", "Cfdi", "AAA010101AAA", "L-1", "Sin timbre", "/tmp/f/b2.xml"), (b2.Estado, b2.Tipo, b2.Empresa, b2.Licencia, b2.Error, b2.Ruta));

        var resumen = (await lectura.LastUploadExecutionSummaryRepository.GetAllAsync()).Single();
        // 1 Listo + 2 Erroneo + 0 in other states = 3.
        Assert.Equal((1, 2, 0, 3), (resumen.Listo, resumen.Erroneo, resumen.OtroEstatus, resumen.Totales));
        // The latest end time, 21:25:40, is shown truncated to the minute as 21:25:00.
        Assert.Equal(new DateTime(2025, 1, 13, 21, 25, 0), resumen.FechaCarga);
    }

    [Fact]
    public async Task Summary_OfABatchEndingOverTime_TakesItsLatestEndAndItsError()
    {
        using var db = new TestDb();
        using (var uow = db.NewUnitOfWork())
        {
            await uow.MetadataFileRepository.AddAsync(Archivo("a1", "B1", FileStatus.Listo, new DateTime(2025, 1, 10, 9, 0, 0)));
            await uow.MetadataFileRepository.AddAsync(Archivo("b1", "B2", FileStatus.Erroneo, new DateTime(2025, 1, 13, 21, 20, 10), "Sin timbre"));
            await uow.MetadataFileRepository.AddAsync(Archivo("b2", "B2", FileStatus.Listo, new DateTime(2025, 1, 13, 21, 25, 30)));
            // A file still being processed has no end time yet.
            var enProceso = Archivo("b3", "B2", FileStatus.Processing, new DateTime(2025, 1, 13, 21, 26, 0));
            enProceso.EndAt = null;
            await uow.MetadataFileRepository.AddAsync(enProceso);
        }

        using var lectura = db.NewUnitOfWork();
        var resumen = (await lectura.LastUploadExecutionSummaryRepository.GetAllAsync()).Single();
        // Totales counts the processing file too, giving 3. FechaCarga comes from the latest
        // non-null EndAt, 21:25:30, truncated to 21:25. ErrorComun is the batch's only error
        // message.
        Assert.Equal((3, new DateTime(2025, 1, 13, 21, 25, 0), "Sin timbre"), (resumen.Totales, resumen.FechaCarga, resumen.ErrorComun));
    }
}
