/*
 * Carries one month's invoice comparison for a company to the store and reads back what the store
 * recorded. The request holds paired counts, store against datalake, for every direction, invoice
 * type and cancellation state, plus the UUIDs missing from the store. The response returns the
 * saved sync with per-group detail rows and presigned links keyed by UUID.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Models;

/// <summary>
/// Request para registrar una sincronización en ADD
/// </summary>
public sealed class AddSynchronizationRequest
{
    public Guid CompanyGuid { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    /// <summary>
    /// Names follow direction, type, then source: Emitidos or Recibidos, then Ingresos, Egresos,
    /// Pagos or Nominas, then Add for the store or Dlk for the datalake. Each Add field pairs with
    /// the Dlk field of the same stem.
    /// </summary>
    public int EmitidosIngresosAdd { get; set; }
    public int EmitidosEgresosAdd { get; set; }
    public int EmitidosPagosAdd { get; set; }
    public int EmitidosNominasAdd { get; set; }
    public int EmitidosIngresosDlk { get; set; }
    public int EmitidosEgresosDlk { get; set; }
    public int EmitidosPagosDlk { get; set; }
    public int EmitidosNominasDlk { get; set; }
    public int RecibidosIngresosAdd { get; set; }
    public int RecibidosEgresosAdd { get; set; }
    public int RecibidosPagosAdd { get; set; }
    public int RecibidosNominasAdd { get; set; }
    public int RecibidosIngresosDlk { get; set; }
    public int RecibidosEgresosDlk { get; set; }
    public int RecibidosPagosDlk { get; set; }
    public int RecibidosNominasDlk { get; set; }
    /// <summary>
    /// The same sixteen counts again, limited to cancelled invoices.
    /// </summary>
    public int CanceladosEmitidosIngresosAdd { get; set; }
    public int CanceladosEmitidosEgresosAdd { get; set; }
    public int CanceladosEmitidosPagosAdd { get; set; }
    public int CanceladosEmitidosNominasAdd { get; set; }
    public int CanceladosEmitidosIngresosDlk { get; set; }
    public int CanceladosEmitidosEgresosDlk { get; set; }
    public int CanceladosEmitidosPagosDlk { get; set; }
    public int CanceladosEmitidosNominasDlk { get; set; }
    public int CanceladosRecibidosIngresosAdd { get; set; }
    public int CanceladosRecibidosEgresosAdd { get; set; }
    public int CanceladosRecibidosPagosAdd { get; set; }
    public int CanceladosRecibidosNominasAdd { get; set; }
    public int CanceladosRecibidosIngresosDlk { get; set; }
    public int CanceladosRecibidosEgresosDlk { get; set; }
    public int CanceladosRecibidosPagosDlk { get; set; }
    public int CanceladosRecibidosNominasDlk { get; set; }
    /// <summary>
    /// These are Guid here, while the response returns Uuids as strings, so values must be parsed
    /// or formatted before they are matched.
    /// </summary>
    public List<Guid>? UuidsFaltantesAdd { get; set; }
}

/// <summary>
/// Respuesta al registrar sincronización en ADD
/// </summary>
public sealed class AddSynchronizationResponse
{
    public string? CompanyGuid { get; set; }
    public List<AddSynchronizationDetalle>? Detalles { get; set; }
    public List<AddSynchronizationPresigned>? Presigneds { get; set; }
    public bool Estado { get; set; }
    public DateTime FechaCreacion { get; set; }
    public string? Id { get; set; }
    public string? Identidad { get; set; }
    public string? LicenseId { get; set; }
    public int Month { get; set; }
    public string? Tenant { get; set; }
    public List<string>? Uuids { get; set; }
    public int Year { get; set; }
}

/// <summary>
/// Holds the four per-type counts of one group, flagged as emitted or received and as current or
/// cancelled, with a Sistema label.
/// </summary>
public sealed class AddSynchronizationDetalle
{
    public int Egresos { get; set; }
    public bool EsEmitido { get; set; }
    public bool EsVigente { get; set; }
    public string? Id { get; set; }
    public int Ingresos { get; set; }
    public int Nominas { get; set; }
    public int Pagos { get; set; }
    public string? SincId { get; set; }
    public string? Sistema { get; set; }
}

public sealed class AddSynchronizationPresigned
{
    public string? Presigned { get; set; }
    public string? Uuid { get; set; }
}
