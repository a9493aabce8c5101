/*
 * Builds and caches a per-company policy index from the ADD service's map of CFDI UUID to policy
 * document GUID. Entries are keyed case-insensitively. A cached index is reused until it is older
 * than IndiceTtlMinutos, and a TTL of zero or less keeps it indefinitely. Both the build timestamp
 * and the age check read the overridable Ahora clock.
 */
using System.Diagnostics;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad.Descubrimiento;

public class PolizaIndiceProvider : IPolizaIndiceProvider
{
	private readonly IAddPolizaService _addPolizaService;

	private readonly CfdiUuidSyncOptions _options;

	private readonly ILogger<PolizaIndiceProvider> _logger;

	private readonly Dictionary<string, PolizaIndice> _porEmpresa = new Dictionary<string, PolizaIndice>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Local time, used both to stamp the build and to measure age, so the two stay consistent.
	/// Subclasses can override it to control expiry.
	/// </summary>
	protected virtual DateTime Ahora => DateTime.Now;

	public PolizaIndiceProvider(IAddPolizaService addPolizaService, CfdiUuidSyncOptions options, ILogger<PolizaIndiceProvider> logger)
	{
		_addPolizaService = addPolizaService;
		_options = options;
		_logger = logger;
	}

	public async Task<PolizaIndice> ObtenerAsync(string empresaGuid, CancellationToken cancellationToken = default(CancellationToken))
	{
		if (_porEmpresa.TryGetValue(empresaGuid, out var value) && EstaVigente(value))
		{
			_logger.LogDebug("[POLIZA_INDICE] Reusando índice de {Empresa} ({Hace:F1} min, {Con} CFDIs con póliza).", empresaGuid, (Ahora - value.ConstruidoAt).TotalMinutes, value.GuidDocumentPorUuid.Count);
			return value;
		}
		// On a miss or an expired entry, the index is rebuilt and replaces the old one. If the
		// build throws, the expired entry stays in place and the next call tries again.
		PolizaIndice polizaIndice = await ConstruirAsync(empresaGuid, cancellationToken);
		_porEmpresa[empresaGuid] = polizaIndice;
		return polizaIndice;
	}

	private bool EstaVigente(PolizaIndice indice)
	{
		if (_options.IndiceTtlMinutos <= 0)
		{
			return true;
		}
		// Example: with a TTL of 30, an index built 29 minutes ago is reused, while one built 31
		// minutes ago is rebuilt.
		return Ahora - indice.ConstruidoAt < TimeSpan.FromMinutes(_options.IndiceTtlMinutos);
	}

	private async Task<PolizaIndice> ConstruirAsync(string empresaGuid, CancellationToken cancellationToken)
	{
		// The timing covers only the service call, not the construction of the index object.
		Stopwatch stopwatch = Stopwatch.StartNew();
		Dictionary<string, string> guidDocumentPorUuid = await _addPolizaService.ListarCfdisConPolizaAsync(empresaGuid, cancellationToken);
		stopwatch.Stop();
		PolizaIndice indice = new PolizaIndice
		{
			EmpresaGuid = empresaGuid,
			ConstruidoAt = Ahora,
			GuidDocumentPorUuid = guidDocumentPorUuid,
			ConstruccionMs = stopwatch.ElapsedMilliseconds
		};
		if (indice.EstaVacio)
		{
			_logger.LogInformation("[POLIZA_INDICE] Empresa {Empresa}: NINGÚN CFDI tiene póliza ({Ms} ms). Todos saldrán con polizas:[] — que es lo correcto, no un error.", empresaGuid, indice.ConstruccionMs);
		}
		else
		{
			_logger.LogInformation("[POLIZA_INDICE] ✔ Índice de {Empresa} listo en {Ms} ms: {Con} CFDI(s) con póliza. Las páginas del Datalake se resuelven en memoria; solo estos pagan /referencias.", empresaGuid, indice.ConstruccionMs, indice.GuidDocumentPorUuid.Count);
		}
		return indice;
	}
}
