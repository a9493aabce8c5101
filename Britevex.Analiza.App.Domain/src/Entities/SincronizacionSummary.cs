/*
 * A row of the SincronizacionSummary view: the ADD and datalake counts of a run by type,
 * direction and status, and their differences. Diferences holds the run's differing documents,
 * loaded apart by the service; ToRequest turns the row into the body sent to the cloud and
 * ToList into the rows shown in the summary grid.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Models;

namespace Britevex.Analiza.App.Domain.Entities;

/// <summary>
/// Every count column is a nullable int, and every member below that reads one (TotalAdd,
/// TotalDatalake, ToRequest, ToList) turns a null into 0, so a run missing a type, direction or
/// status still yields totals, a request and a full grid.
/// </summary>
public class SincronizacionSummary : EntityBase
{
    public int SincronizacionId { get; set; }
    public string CompanyGuid { get; set; }
    public int Month { get; set; }
    public int Year { get; set; }
    public DateTime CreateAt { get; set; }

    /// <summary>
    /// Sixteen ADD counts: the four types Ingresos, Egresos, Pagos and Nominas, each split into
    /// emitidos and recibidos, vigentes and cancelados; the Datalake block below has the same
    /// sixteen in the same order.
    /// </summary>
    public int? AddIngresosEmitidos { get; set; }
    public int? AddIngresosRecibidos { get; set; }
    public int? AddIngresosCanceladosEmitidos { get; set; }
    public int? AddIngresosCanceladosRecibidos { get; set; }
    public int? AddEgresosEmitidos { get; set; }
    public int? AddEgresosRecibidos { get; set; }
    public int? AddEgresosCanceladosEmitidos { get; set; }
    public int? AddEgresosCanceladosRecibidos { get; set; }
    public int? AddPagosEmitidos { get; set; }
    public int? AddPagosRecibidos { get; set; }
    public int? AddPagosCanceladosEmitidos { get; set; }
    public int? AddPagosCanceladosRecibidos { get; set; }
    public int? AddNominasEmitidos { get; set; }
    public int? AddNominasRecibidos { get; set; }
    public int? AddNominasCanceladosEmitidos { get; set; }
    public int? AddNominasCanceladosRecibidos { get; set; }

    /// <summary>
    /// Mirror of the ADD block; ToRequest and ToList pair each column here with the ADD column of
    /// the same type, direction and status.
    /// </summary>
    public int? DatalakeIngresosEmitidos { get; set; }
    public int? DatalakeIngresosRecibidos { get; set; }
    public int? DatalakeIngresosCanceladosEmitidos { get; set; }
    public int? DatalakeIngresosCanceladosRecibidos { get; set; }
    public int? DatalakeEgresosEmitidos { get; set; }
    public int? DatalakeEgresosRecibidos { get; set; }
    public int? DatalakeEgresosCanceladosEmitidos { get; set; }
    public int? DatalakeEgresosCanceladosRecibidos { get; set; }
    public int? DatalakePagosEmitidos { get; set; }
    public int? DatalakePagosRecibidos { get; set; }
    public int? DatalakePagosCanceladosEmitidos { get; set; }
    public int? DatalakePagosCanceladosRecibidos { get; set; }
    public int? DatalakeNominasEmitidos { get; set; }
    public int? DatalakeNominasRecibidos { get; set; }
    public int? DatalakeNominasCanceladosEmitidos { get; set; }
    public int? DatalakeNominasCanceladosRecibidos { get; set; }

    public int? DifIngresosEmitidos { get; set; }
    public int? DifIngresosRecibidos { get; set; }
    public int? DifIngresosCanceladosEmitidos { get; set; }
    public int? DifIngresosCanceladosRecibidos { get; set; }
    public int? DifEgresosEmitidos { get; set; }
    public int? DifEgresosRecibidos { get; set; }
    public int? DifEgresosCanceladosEmitidos { get; set; }
    public int? DifEgresosCanceladosRecibidos { get; set; }
    public int? DifPagosEmitidos { get; set; }
    public int? DifPagosRecibidos { get; set; }
    public int? DifPagosCanceladosEmitidos { get; set; }
    public int? DifPagosCanceladosRecibidos { get; set; }
    public int? DifNominasEmitidos { get; set; }
    public int? DifNominasRecibidos { get; set; }
    public int? DifNominasCanceladosEmitidos { get; set; }
    public int? DifNominasCanceladosRecibidos { get; set; }

    /// <summary>
    /// Not a view column: callers fill it when the ADD company is known apart from the run.
    /// </summary>
    [NotMapped]
    public string AddCompanyGuid { get; set; }

    /// <summary>
    /// Null until the service loads it; TotalDiferencias and ToRequest both accept null, the first
    /// giving 0 and the second leaving UuidsFaltantesAdd null. It holds documents of both systems,
    /// told apart by Sistema.
    /// </summary>
    [NotMapped]
    public List<SincronizacionDocs> Diferences { get; set; }

    /// <summary>
    /// Counts the differing documents of both sides together: with 3 DATALAKE and 2 ADD documents
    /// loaded it gives 5, while ToRequest sends only the 3 DATALAKE UUIDs.
    /// </summary>
    public int TotalDiferencias => Diferences?.Count ?? 0;

    /// <summary>
    /// All ADD documents of the run, adding every type, direction and status.
    /// </summary>
    public int TotalAdd =>
        (AddIngresosEmitidos ?? 0) + (AddIngresosRecibidos ?? 0) + (AddIngresosCanceladosEmitidos ?? 0) + (AddIngresosCanceladosRecibidos ?? 0)
        + (AddEgresosEmitidos ?? 0) + (AddEgresosRecibidos ?? 0) + (AddEgresosCanceladosEmitidos ?? 0) + (AddEgresosCanceladosRecibidos ?? 0)
        + (AddPagosEmitidos ?? 0) + (AddPagosRecibidos ?? 0) + (AddPagosCanceladosEmitidos ?? 0) + (AddPagosCanceladosRecibidos ?? 0)
        + (AddNominasEmitidos ?? 0) + (AddNominasRecibidos ?? 0) + (AddNominasCanceladosEmitidos ?? 0) + (AddNominasCanceladosRecibidos ?? 0);

    /// <summary>
    /// Same sum as TotalAdd over the sixteen datalake columns; with DatalakeIngresosEmitidos 5,
    /// DatalakePagosRecibidos null and the rest 0 it returns 5.
    /// </summary>
    public int TotalDatalake =>
        (DatalakeIngresosEmitidos ?? 0) + (DatalakeIngresosRecibidos ?? 0) + (DatalakeIngresosCanceladosEmitidos ?? 0) + (DatalakeIngresosCanceladosRecibidos ?? 0)
        + (DatalakeEgresosEmitidos ?? 0) + (DatalakeEgresosRecibidos ?? 0) + (DatalakeEgresosCanceladosEmitidos ?? 0) + (DatalakeEgresosCanceladosRecibidos ?? 0)
        + (DatalakePagosEmitidos ?? 0) + (DatalakePagosRecibidos ?? 0) + (DatalakePagosCanceladosEmitidos ?? 0) + (DatalakePagosCanceladosRecibidos ?? 0)
        + (DatalakeNominasEmitidos ?? 0) + (DatalakeNominasRecibidos ?? 0) + (DatalakeNominasCanceladosEmitidos ?? 0) + (DatalakeNominasCanceladosRecibidos ?? 0);

    /// <summary>
    /// Copies each of the 32 counts into the request field of the same type, direction and status,
    /// ADD into the Add field and datalake into the Dlk field, sending null as 0. The request names
    /// direction first, so AddIngresosCanceladosEmitidos goes to CanceladosEmitidosIngresosAdd.
    /// </summary>
    public AddSynchronizationRequest ToRequest()
    {
        // A CompanyGuid that does not parse becomes Guid.Empty instead of throwing.
        // UuidsFaltantesAdd keeps only differences whose Sistema is exactly "DATALAKE" (ordinal,
        // case-sensitive) and whose TfdUuid parses as a GUID; ADD-side documents and malformed
        // UUIDs are dropped without notice, and Guid.Parse cannot throw because TryParse already
        // passed on the same text.
        return new AddSynchronizationRequest
        {
            CompanyGuid = Guid.TryParse(CompanyGuid, out var companyGuid) ? companyGuid : Guid.Empty,
            Year = Year,
            Month = Month,
            EmitidosIngresosAdd = AddIngresosEmitidos ?? 0,
            EmitidosIngresosDlk = DatalakeIngresosEmitidos ?? 0,
            EmitidosEgresosAdd = AddEgresosEmitidos ?? 0,
            EmitidosEgresosDlk = DatalakeEgresosEmitidos ?? 0,
            EmitidosPagosAdd = AddPagosEmitidos ?? 0,
            EmitidosPagosDlk = DatalakePagosEmitidos ?? 0,
            EmitidosNominasAdd = AddNominasEmitidos ?? 0,
            EmitidosNominasDlk = DatalakeNominasEmitidos ?? 0,
            RecibidosIngresosAdd = AddIngresosRecibidos ?? 0,
            RecibidosIngresosDlk = DatalakeIngresosRecibidos ?? 0,
            RecibidosEgresosAdd = AddEgresosRecibidos ?? 0,
            RecibidosEgresosDlk = DatalakeEgresosRecibidos ?? 0,
            RecibidosPagosAdd = AddPagosRecibidos ?? 0,
            RecibidosPagosDlk = DatalakePagosRecibidos ?? 0,
            RecibidosNominasAdd = AddNominasRecibidos ?? 0,
            RecibidosNominasDlk = DatalakeNominasRecibidos ?? 0,
            CanceladosEmitidosIngresosAdd = AddIngresosCanceladosEmitidos ?? 0,
            CanceladosEmitidosIngresosDlk = DatalakeIngresosCanceladosEmitidos ?? 0,
            CanceladosEmitidosEgresosAdd = AddEgresosCanceladosEmitidos ?? 0,
            CanceladosEmitidosEgresosDlk = DatalakeEgresosCanceladosEmitidos ?? 0,
            CanceladosEmitidosPagosAdd = AddPagosCanceladosEmitidos ?? 0,
            CanceladosEmitidosPagosDlk = DatalakePagosCanceladosEmitidos ?? 0,
            CanceladosEmitidosNominasAdd = AddNominasCanceladosEmitidos ?? 0,
            CanceladosEmitidosNominasDlk = DatalakeNominasCanceladosEmitidos ?? 0,
            CanceladosRecibidosIngresosAdd = AddIngresosCanceladosRecibidos ?? 0,
            CanceladosRecibidosIngresosDlk = DatalakeIngresosCanceladosRecibidos ?? 0,
            CanceladosRecibidosEgresosAdd = AddEgresosCanceladosRecibidos ?? 0,
            CanceladosRecibidosEgresosDlk = DatalakeEgresosCanceladosRecibidos ?? 0,
            CanceladosRecibidosPagosAdd = AddPagosCanceladosRecibidos ?? 0,
            CanceladosRecibidosPagosDlk = DatalakePagosCanceladosRecibidos ?? 0,
            CanceladosRecibidosNominasAdd = AddNominasCanceladosRecibidos ?? 0,
            CanceladosRecibidosNominasDlk = DatalakeNominasCanceladosRecibidos ?? 0,
            // The datalake side of a difference is what ADD lacks.
            UuidsFaltantesAdd = Diferences?
                .Where(d => d.Sistema == "DATALAKE" && Guid.TryParse(d.TfdUuid, out _))
                .Select(d => Guid.Parse(d.TfdUuid))
                .ToList()
        };
    }

    /// <summary>
    /// Builds sixteen grid rows, four per type in the order Ingresos, Egresos, Pagos, Nóminas, with
    /// each type's rows in the grupos order of AddItems.
    /// </summary>
    public List<DtoSincronizacionSummaryItem> ToList()
    {
        var items = new List<DtoSincronizacionSummaryItem>();
        // Each call must pass exactly eight counts in AddItems's order; fewer make counts[i * 2]
        // throw IndexOutOfRangeException and extra ones are ignored, so a misplaced argument
        // mislabels a row without any error.
        AddItems(items, "Ingresos", AddIngresosEmitidos, DatalakeIngresosEmitidos, AddIngresosRecibidos, DatalakeIngresosRecibidos,
            AddIngresosCanceladosEmitidos, DatalakeIngresosCanceladosEmitidos, AddIngresosCanceladosRecibidos, DatalakeIngresosCanceladosRecibidos);
        AddItems(items, "Egresos", AddEgresosEmitidos, DatalakeEgresosEmitidos, AddEgresosRecibidos, DatalakeEgresosRecibidos,
            AddEgresosCanceladosEmitidos, DatalakeEgresosCanceladosEmitidos, AddEgresosCanceladosRecibidos, DatalakeEgresosCanceladosRecibidos);
        AddItems(items, "Pagos", AddPagosEmitidos, DatalakePagosEmitidos, AddPagosRecibidos, DatalakePagosRecibidos,
            AddPagosCanceladosEmitidos, DatalakePagosCanceladosEmitidos, AddPagosCanceladosRecibidos, DatalakePagosCanceladosRecibidos);
        // The grid shows this argument, so the label carries the accent while the column names do
        // not.
        AddItems(items, "Nóminas", AddNominasEmitidos, DatalakeNominasEmitidos, AddNominasRecibidos, DatalakeNominasRecibidos,
            AddNominasCanceladosEmitidos, DatalakeNominasCanceladosEmitidos, AddNominasCanceladosRecibidos, DatalakeNominasCanceladosRecibidos);
        return items;
    }

    /// <summary>
    /// Adds the four rows of one type, taking the counts in pairs (ADD, datalake) in the order
    /// emitidos, recibidos, cancelados emitidos, cancelados recibidos.
    /// </summary>
    private static void AddItems(List<DtoSincronizacionSummaryItem> items, string tipo, params int?[] counts)
    {
        // The four labels fix the loop length and the pairing: row i reads counts[2i] as ADD and
        // counts[2i + 1] as datalake, so i = 2 takes counts[4] and counts[5], the cancelled
        // emitidos pair.
        string[] grupos = ["Emitidos", "Recibidos", "Cancelados emitidos", "Cancelados recibidos"];
        for (int i = 0; i < grupos.Length; i++)
        {
            // A null count shows as 0 in the grid, the same as a type with no documents.
            int add = counts[i * 2] ?? 0;
            int datalake = counts[i * 2 + 1] ?? 0;
            // Diferencia is the absolute gap, so ADD 7 against datalake 4 and ADD 4 against
            // datalake 7 both show 3; the row does not tell which side is short.
            items.Add(new DtoSincronizacionSummaryItem
            {
                TipoComprobante = tipo,
                Grupo = grupos[i],
                Add = add,
                Datalake = datalake,
                Diferencia = Math.Abs(datalake - add)
            });
        }
    }
}
