/*
 * Unit tests of domain rules with no database. They cover admin detection on a company, the
 * metadata file builder and its entity round trip, and classification of a sync period by month.
 * They also cover a JSON converter for nullable dates and the mapping of a sync summary to its
 * request.
 */
using System.Text.Json;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;

namespace Britevex.Analiza.Tests.Domain;

public class DomainRulesTests
{
    [Theory]
    [InlineData(true, "otro-rol", true)]
    [InlineData(false, "d83be32e-3968-403c-895c-2bec91172851", true)]
    [InlineData(false, "otro-rol", false)]
    public void UserIsAdmin_OwnerOrAdminRoleOnly(bool isOwner, string roleId, bool esperado)
    {
        // Being the owner is enough; otherwise RoleId must equal the admin role id given in the
        // data, and any other role is not admin.
        Assert.Equal(esperado, new DtoCompany { IsOwner = isOwner, RoleId = roleId }.UserIsAdmin());
    }

    [Fact]
    public void MetadataFileBuilder_BuildsValidFileThatRoundTripsThroughTheEntity()
    {
        var batch = Guid.NewGuid();
        var dto = DtoMetadataFileBuilder.NewBuilder()
            .WithHash("h1").WithName("a.xml").WithTenantId("AAA010101AAA").WithStatus(FileStatus.Ready)
            .WithFileType(FileType.Anexo24).WithBatchId(batch).WithNumberFile(2).Build();

        Assert.True(dto.IsValid);
        // ZipName was never set and comes back as an empty string, and BatchId holds the Guid as a
        // string.
        Assert.Equal((2, "", batch.ToString()), (dto.NumberFile, dto.ZipName, dto.BatchId));

        var copia = DtoMetadataFile.FromEntity(dto.ToEntity());
        // Not every value survives the round trip: Ready comes back as Validado and NumberFile as
        // 0.
        Assert.Equal(("h1", "a.xml", FileStatus.Validado, FileType.Anexo24, 0), (copia.Hash, copia.Name, copia.Status, copia.FileType, copia.NumberFile));

        copia.ErrorMessage = "Sin timbre";
        // Setting an ErrorMessage alone is enough to make the DTO invalid.
        Assert.False(copia.IsValid);
    }

    [Fact]
    public void SincronizacionPeriodo_ClassifiesMonthAndSetsItsEnd()
    {
        var hoy = DateTime.Now;
        var inicioMes = new DateTime(hoy.Year, hoy.Month, 1);

        var actual = new SincronizacionPeriodo(inicioMes);
        Assert.True(actual.EsActual);
        // The current month's end lies after now.
        Assert.True(actual.Fin > hoy);

        var anterior = new SincronizacionPeriodo(inicioMes.AddMonths(-1));
        Assert.True(anterior.EsAnterior);
        // The previous month ends on the day before the current month's first day.
        Assert.Equal(inicioMes.AddDays(-1), anterior.Fin);

        var antiguo = inicioMes.AddMonths(-3);
        var nombrado = new SincronizacionPeriodo(antiguo);
        Assert.False(nombrado.EsActual || nombrado.EsAnterior);
        // An older month is neither current nor previous. It is named by month name and year and
        // ends on its last day; for example, a period starting 1 March ends 31 March.
        Assert.Equal($"{antiguo:MMMM} {antiguo.Year}", nombrado.Periodo);
        Assert.Equal(antiguo.AddMonths(1).AddDays(-1), nombrado.Fin);
    }

    /// <summary>
    /// A holder type, so the converter can be attached to a property through the attribute.
    /// </summary>
    private class ConFecha
    {
        [System.Text.Json.Serialization.JsonConverter(typeof(NullableDateTimeConverter))]
        public DateTime? Fecha { get; set; }
    }

    [Theory]
    [InlineData("\"\"", null)]
    [InlineData("null", null)]
    [InlineData("\"NULL\"", null)]
    [InlineData("\"no es fecha\"", null)]
    [InlineData("\"2024-03-01T10:20:30\"", "2024-03-01T10:20:30")]
    public void NullableDateTimeConverter_ReadsEmptyNullOrDate(string valor, string esperado)
    {
        // An empty string, JSON null, "NULL" and unparsable text all read as null; only a
        // parseable date string yields a value.
        var leido = JsonSerializer.Deserialize<ConFecha>($"{{\"Fecha\":{valor}}}");
        Assert.Equal(esperado is null ? null : DateTime.Parse(esperado), leido.Fecha);
    }

    [Fact]
    public void SincronizacionSummary_ToRequestPairsCountsAndListsUuidsMissingInAdd()
    {
        var faltante = Guid.NewGuid();
        var summary = new SincronizacionSummary
        {
            CompanyGuid = "6f1a2b3c-0000-4000-8000-000000000001", Year = 2025, Month = 3,
            AddIngresosEmitidos = 4, DatalakeIngresosEmitidos = 5, AddPagosRecibidos = 2,
            DatalakeNominasCanceladosRecibidos = 1, AddEgresosCanceladosEmitidos = null,
            Diferences =
            [
                new SincronizacionDocs { Sistema = "DATALAKE", TfdUuid = faltante.ToString() },
                new SincronizacionDocs { Sistema = "ADD", TfdUuid = Guid.NewGuid().ToString() }
            ]
        };

        var request = summary.ToRequest();

        Assert.Equal(Guid.Parse(summary.CompanyGuid), request.CompanyGuid);
        // AddEgresosCanceladosEmitidos was null and maps to 0.
        Assert.Equal((4, 5, 2, 1, 0), (request.EmitidosIngresosAdd, request.EmitidosIngresosDlk, request.RecibidosPagosAdd,
            request.CanceladosRecibidosNominasDlk, request.CanceladosEmitidosEgresosAdd));
        // Only the DATALAKE difference lands here, parsed back to a Guid: a UUID the datalake has
        // and ADD lacks.
        Assert.Equal(new[] { faltante }, request.UuidsFaltantesAdd);
        // TotalDiferencias counts both difference entries. TotalAdd is 4 + 2 = 6 and TotalDatalake
        // is 5 + 1 = 6, with unset counts taken as 0.
        Assert.Equal((2, 6, 6), (summary.TotalDiferencias, summary.TotalAdd, summary.TotalDatalake));
    }
}
