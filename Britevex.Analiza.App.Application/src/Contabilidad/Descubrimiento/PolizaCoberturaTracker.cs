/*
 * Tracks discovery coverage for each company, keyed case-insensitively by company GUID.
 * RegistrarLote is called once per batch and accumulates counts and UUID sets into that company's
 * Cobertura. ReportarAsync then asks the ADD service for its active-policy and accounted-CFDI
 * counts and logs an in/out balance for UUIDs, along with coverage warnings. It finally removes
 * the company's entry. If no batch was registered first, the report only logs that there is
 * nothing to measure.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad.Descubrimiento;

public class PolizaCoberturaTracker : IPolizaCoberturaTracker
{
	/// <summary>
	/// Running totals for one company between its first registered batch and its report. The sets
	/// compare case-insensitively, so UUIDs or GUIDs that differ only in case count once.
	/// </summary>
	private sealed class Cobertura
	{
		public int? IndiceTotal { get; set; }

		public bool PasadaCerrada { get; set; }

		public int ItemsEnviados { get; set; }

		public int RefsEnviadas { get; set; }

		public int Lotes { get; set; }

		public int LotesEncolados { get; set; }

		/// <summary>
		/// Unlike GuidsPolizaEnviados, these references are counted rather than deduplicated,
		/// because they have no GUID to deduplicate on.
		/// </summary>
		public int RefsSinGuidPoliza { get; set; }

		public HashSet<string> UuidsDelIndiceTocados { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public HashSet<string> UuidsEnviadosConPoliza { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public HashSet<string> GuidsPolizaEnviados { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public HashSet<string> UuidsIndeterminados { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public HashSet<string> UuidsEntrados { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public HashSet<string> UuidsSalidos { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
	}

	private readonly IAddPolizaService _addPolizaService;

	private readonly ILogger<PolizaCoberturaTracker> _logger;

	private const int TOPE_UUIDS_EN_LOG = 20;

	/// <summary>
	/// Shared instance state. Entries are created lazily by RegistrarLote and dropped at the end of
	/// a full ReportarAsync.
	/// </summary>
	private readonly Dictionary<string, Cobertura> _porEmpresa = new Dictionary<string, Cobertura>(StringComparer.OrdinalIgnoreCase);

	public PolizaCoberturaTracker(IAddPolizaService addPolizaService, ILogger<PolizaCoberturaTracker> logger)
	{
		_addPolizaService = addPolizaService;
		_logger = logger;
	}

	/// <summary>
	/// Input UUIDs, index UUIDs and indeterminate UUIDs are recorded for every batch. Items,
	/// references and outgoing UUIDs are recorded only when the batch was queued.
	/// </summary>
	public void RegistrarLote(string empresaGuid, IReadOnlyList<string> uuidsEntrada, DtoPolizaDescubrimiento lote, bool encolado, bool hasMore)
	{
		if (!_porEmpresa.TryGetValue(empresaGuid, out var value))
		{
			value = (_porEmpresa[empresaGuid] = new Cobertura());
		}
		Cobertura cobertura = value;
		cobertura.Lotes++;
		foreach (string item in uuidsEntrada)
		{
			cobertura.UuidsEntrados.Add(item);
		}
		int? indiceTotal = lote.IndiceTotal;
		if (indiceTotal.HasValue)
		{
			indiceTotal = lote.IndiceTotal;
			// Keeps the largest index total seen, with an unset total read as 0. Example: stored
			// 120 and batch 150 gives 150, then a batch of 90 keeps 150. A batch reporting 0 while
			// nothing is stored leaves the total unset.
			int valueOrDefault = cobertura.IndiceTotal.GetValueOrDefault();
			if (indiceTotal.GetValueOrDefault() > valueOrDefault && indiceTotal.HasValue)
			{
				cobertura.IndiceTotal = lote.IndiceTotal;
			}
		}
		foreach (string item2 in lote.UuidsEnIndice)
		{
			cobertura.UuidsDelIndiceTocados.Add(item2);
		}
		foreach (string item3 in lote.UuidsIndeterminados)
		{
			cobertura.UuidsIndeterminados.Add(item3);
		}
		// A batch that was not queued still counts in Lotes and UuidsEntrados, so its UUIDs show
		// up later as entered but never sent.
		if (!encolado)
		{
			return;
		}
		cobertura.LotesEncolados++;
		cobertura.ItemsEnviados += lote.Items.Count;
		cobertura.RefsEnviadas += lote.TotalRefs;
		foreach (DtoPolizaBatchItem item4 in lote.Items)
		{
			cobertura.UuidsSalidos.Add(item4.Uuid);
		}
		// Only a queued batch with hasMore false closes the pass, and the flag stays set until the
		// entry is removed.
		if (!hasMore)
		{
			cobertura.PasadaCerrada = true;
		}
		// An item counts as "with policy" only if it carries at least one reference. Each
		// reference then goes either to the distinct-GUID set or to the blank-GUID counter.
		foreach (DtoPolizaBatchItem item5 in lote.Items.Where((DtoPolizaBatchItem i) => i.Polizas.Count > 0))
		{
			cobertura.UuidsEnviadosConPoliza.Add(item5.Uuid);
			foreach (DtoSaciDocReferenciado polize in item5.Polizas)
			{
				if (string.IsNullOrWhiteSpace(polize.Guidrelacionado))
				{
					cobertura.RefsSinGuidPoliza++;
				}
				else
				{
					cobertura.GuidsPolizaEnviados.Add(polize.Guidrelacionado);
				}
			}
		}
	}

	public async Task ReportarAsync(string empresaGuid, string? nombreEmpresa = null, CancellationToken cancellationToken = default(CancellationToken))
	{
		// A company with no entry, or with zero registered batches, produces only this message; no
		// ADD counts are requested.
		if (!_porEmpresa.TryGetValue(empresaGuid, out var value) || value.Lotes == 0)
		{
			_logger.LogInformation("[POLIZA_COBERTURA] Empresa {Empresa} ({Name}): no se armó ningún lote en esta corrida (el Datalake no devolvió UUIDs, o el barrido se omitió). Nada que medir.", empresaGuid, nombreEmpresa ?? "-");
			return;
		}
		int? polizasEnElAdd = null;
		int? contabilizadosEnElAdd = null;
		// The two counts are fetched one after the other. If the second call fails, the first
		// count keeps its value and only the accounted count stays null.
		try
		{
			polizasEnElAdd = await _addPolizaService.ContarPolizasActivasAsync(empresaGuid, cancellationToken);
			contabilizadosEnElAdd = await _addPolizaService.ContarCfdisContabilizadosAsync(empresaGuid, cancellationToken);
		}
		catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
		{
			// Cancellation is rethrown only when this token requested it. Any other failure is
			// logged and the report continues with null counts. A rethrow skips the removal at the
			// end, so the state survives.
			throw;
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "[POLIZA_COBERTURA] No se pudo contar las pólizas del ADD de la empresa {Empresa}. El reporte sale sin ese denominador; el barrido NO se afecta.", empresaGuid);
		}
		int count = value.GuidsPolizaEnviados.Count;
		int count2 = value.UuidsEntrados.Count;
		int count3 = value.UuidsSalidos.Count;
		// Items with policy are a subset of the outgoing items, so this is never negative.
		// Example: 50 UUIDs sent, 30 of them with a policy, gives 20 without.
		int ordenesSin = count3 - value.UuidsEnviadosConPoliza.Count;
		// Missing holds UUIDs that entered but never left; extra holds UUIDs that left without
		// entering. Example: in {a,b,c} and out {b,c,d} give missing [a] and extra [d].
		List<string> list = value.UuidsEntrados.Except(value.UuidsSalidos, StringComparer.OrdinalIgnoreCase).ToList();
		List<string> list2 = value.UuidsSalidos.Except(value.UuidsEntrados, StringComparer.OrdinalIgnoreCase).ToList();
		_logger.LogInformation("[POLIZA_COBERTURA] ═══ Empresa {Empresa} ({Name}) ═══\n  ── BALANCE: lo que entra tiene que salir ──\n  UUIDs que ENTRARON del Datalake          : {Traidos}   (en {Lotes} página(s))\n  UUIDs que SALIERON al API                : {Salieron}   (en {LotesOk} lote(s) encolado(s))\n  Diferencia (entraron y no salieron)      : {Faltan}\n  Pasada CERRADA (hasMore=false enviado)   : {Cerrada}\n  ── Lo que el ADD tiene ──\n  Pólizas ACTIVAS                          : {PolizasAdd}   ← la verdad (tipodoc=other, no depende de IsAsoContabilidad)\n  CFDIs marcados contabilizados            : {ContabAdd}   (IsAsoContabilidad=1)\n  ── Del cruce ──\n  De los que salieron, CON póliza          : {ConPoliza}\n  De los que salieron, SIN póliza          : {SinPoliza}   ← no existen en el ADD, o existen sin póliza\n  De los contabilizados, cuáles se tocaron : {Tocados}\n  Pólizas DISTINTAS enviadas               : {Enviadas}   ({Refs} referencias en {Items} items)\n  UUIDs indeterminados (NO enviados)       : {Indet}", empresaGuid, nombreEmpresa ?? "-", count2, value.Lotes, count3, value.LotesEncolados, list.Count, value.PasadaCerrada ? "SÍ — este balance es FINAL" : "NO — la pasada sigue abierta, el balance es parcial", (!polizasEnElAdd.HasValue) ? "(no se pudo contar)" : polizasEnElAdd.GetValueOrDefault().ToString(), (!contabilizadosEnElAdd.HasValue) ? "(no se pudo contar)" : contabilizadosEnElAdd.GetValueOrDefault().ToString(), value.UuidsEnviadosConPoliza.Count, ordenesSin, (!value.IndiceTotal.HasValue) ? "(no se pudo armar el índice en esta corrida)" : $"{value.UuidsDelIndiceTocados.Count} de {value.IndiceTotal.Value}", count, value.RefsEnviadas, value.ItemsEnviados, value.UuidsIndeterminados.Count);
		// The balance holds only when both differences are empty, meaning the two sets are exactly
		// equal.
		if (list.Count == 0 && list2.Count == 0)
		{
			_logger.LogInformation("[POLIZA_COBERTURA] ✅ LEY OK (empresa {Empresa}): entraron {Traidos} UUIDs del Datalake y salieron los MISMOS {Salieron} al API. {Cierre}", empresaGuid, count2, count3, value.PasadaCerrada ? "La pasada cerró (hasMore=false): este número es el total definitivo de la empresa." : "OJO: la pasada NO cerró todavía, así que es un parcial de esta corrida.");
		}
		else
		{
			// At most TOPE_UUIDS_EN_LOG missing UUIDs are listed, while the full missing count is
			// still logged.
			_logger.LogError("[POLIZA_COBERTURA] ❌ LEY ROTA (empresa {Empresa}): entraron {Traidos} y salieron {Salieron}. {Faltan} UUID(s) que mandó el Datalake NO llegaron al API{Sobran}.\n  Faltantes (primeros {Tope}): {ListaFaltan}\n  Si hay indeterminados ({Indet}), esos son los faltantes esperados: su página no se encoló a propósito y se reintenta. Si NO hay indeterminados, es una pérdida real.", empresaGuid, count2, count3, list.Count, (list2.Count <= 0) ? "" : $", y {list2.Count} salieron SIN haber entrado (grave: uuids inventados)", TOPE_UUIDS_EN_LOG, string.Join(",", list.Take(TOPE_UUIDS_EN_LOG)), value.UuidsIndeterminados.Count);
		}
		// This hint appears only when the ADD reports accounted CFDIs and some sent UUIDs lacked a
		// policy. The percentage is taken over UUIDs that entered, not over those sent. Example:
		// 200 entered and 10 with policy give 5.0%.
		if (contabilizadosEnElAdd.HasValue && contabilizadosEnElAdd.Value > 0 && count2 > 0 && ordenesSin > 0)
		{
			double num = 100.0 * (double)value.UuidsEnviadosConPoliza.Count / (double)count2;
			_logger.LogInformation("[POLIZA_COBERTURA] Empresa {Empresa}: de los {Traidos} UUIDs que trajo el Datalake, solo el {Pct:F1}% tenía póliza en el ADD, y el ADD marca {Contab} CFDIs como contabilizados. Si ese porcentaje es MUY bajo, el Datalake y el ADD no están hablando de los mismos documentos (o el barrido está recorriendo un rango de fechas donde no hay CFDIs contabilizados) — no es que falten pólizas por entregar. Para confirmarlo: buscar en este log '[POLIZA_SERVICE] /datas lote:' y ver cuántos de cada 100 UUIDs existen en SACI.", empresaGuid, count2, num, contabilizadosEnElAdd.Value);
		}
		if (polizasEnElAdd.HasValue)
		{
			// Compares active ADD policies with distinct policy GUIDs sent. Example: 40 active and
			// 35 sent leave 5 missing. Zero or a negative result is reported as complete coverage.
			int num2 = polizasEnElAdd.Value - count;
			if (num2 <= 0)
			{
				_logger.LogInformation("[POLIZA_COBERTURA] ✅ Empresa {Empresa}: se enviaron {Enviadas} pólizas distintas y el ADD tiene {PolizasAdd} activas. COBERTURA COMPLETA en esta corrida.", empresaGuid, count, polizasEnElAdd.Value);
			}
			else
			{
				_logger.LogInformation("[POLIZA_COBERTURA] ⚠️ Empresa {Empresa}: FALTAN {Faltan} póliza(s) — el ADD tiene {PolizasAdd} activas y se enviaron {Enviadas} distintas.\n  Causas posibles, y CÓMO distinguirlas con los números de arriba:\n   1) La pasada NO terminó: esta corrida recorrió {Traidos} UUIDs en {Paginas} página(s). Confirmar en [CFDI_SYNC] si apareció 'hasMore=false' / 'ASC al día' / 'DESC completo'; si no, la próxima corrida sigue desde el cursor y este número baja solo.\n   2) Los dos sistemas no hablan de los mismos documentos: si los que salieron SIN póliza son casi todos los que entraron, mientras el ADD marca miles de contabilizados, esos UUIDs no están en el ADD. Verificar con '[POLIZA_SERVICE] /datas lote:' (cuántos de cada 100 existen en SACI). NO se arregla barriendo más.\n   3) Flag IsAsoContabilidad atrasado: se ve si 'Pólizas ACTIVAS' supera a 'CFDIs marcados contabilizados'. Los DOS modos de descubrimiento leen ese flag, así que ninguno ve esas pólizas hasta que el ADD lo propague.\n   4) Huecos aceptados: buscar '[CFDI_SYNC] ⚠️ HUECO ACEPTADO' y '[POLIZA_BATCH] INDETERMINADO' en este log.", empresaGuid, num2, polizasEnElAdd.Value, count, count2, value.Lotes);
			}
		}
		if (value.IndiceTotal.HasValue)
		{
			// The number of index UUIDs that no batch touched. Example: an index total of 500 with
			// 480 touched gives 20.
			int num3 = value.IndiceTotal.Value - value.UuidsDelIndiceTocados.Count;
			if (num3 > 0)
			{
				_logger.LogInformation("[POLIZA_COBERTURA] ⚠️ Empresa {Empresa}: {NoTraidos} de los {Total} CFDIs contabilizados del ADD NO aparecieron en ninguna página del Datalake en esta corrida, así que sus pólizas no se pidieron ni se enviaron. Si la pasada CERRÓ (buscar hasMore=false en [CFDI_SYNC]) y este número no baja, esos CFDIs no están en el universo que devuelve el Datalake — y sus pólizas no van a llegar nunca por este camino.", empresaGuid, num3, value.IndiceTotal.Value);
			}
		}
		if (value.RefsSinGuidPoliza > 0)
		{
			_logger.LogWarning("[POLIZA_COBERTURA] ⚠️ Empresa {Empresa}: {Sin} referencia(s) viajaron SIN guidrelacionado, así que esas pólizas no tienen id único y pueden pisarse entre sí en Datalake.", empresaGuid, value.RefsSinGuidPoliza);
		}
		// Clears the company's totals so the next run's batches start from zero. The early return
		// for an empty company never reaches this line.
		_porEmpresa.Remove(empresaGuid);
	}
}
