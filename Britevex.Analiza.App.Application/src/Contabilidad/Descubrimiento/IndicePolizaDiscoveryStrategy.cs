/*
 * Classifies a page of CFDI UUIDs for one company as having pólizas, having none, or
 * indeterminate. It first loads the company's index mapping each UUID to a document, then asks the
 * ADD service for accounting references only for the UUIDs found in that index. The ADD is called
 * once per indexed UUID, one call after another. Cancellation is excluded from both catch filters,
 * so it propagates to the caller.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad.Descubrimiento;

/// <summary>
/// Descubrimiento por índice: los UUIDs se cotejan en memoria contra el índice de CFDIs con póliza de la empresa
/// (<see cref="IPolizaIndiceProvider"/>); solo los que están en él piden sus referencias al ADD. Un UUID cuyas
/// referencias no se pudieron leer queda indeterminado; si no se pudo armar el índice, lo queda la página entera.
/// </summary>
public class IndicePolizaDiscoveryStrategy : IPolizaDiscoveryStrategy
{
    private readonly IPolizaIndiceProvider _indiceProvider;
    private readonly IAddPolizaService _addPolizaService;
    private readonly ILogger<IndicePolizaDiscoveryStrategy> _logger;

    public IndicePolizaDiscoveryStrategy(IPolizaIndiceProvider indiceProvider, IAddPolizaService addPolizaService, ILogger<IndicePolizaDiscoveryStrategy> logger)
    {
        _indiceProvider = indiceProvider;
        _addPolizaService = addPolizaService;
        _logger = logger;
    }

    public string Nombre => "índice";

    public async Task<DtoPolizaDescubrimiento> DescubrirAsync(string empresaGuid, IReadOnlyList<string> uuids, CancellationToken cancellationToken = default)
    {
        var resultado = new DtoPolizaDescubrimiento();
        // UUIDs differing only in case are counted once, keeping the first spelling; for example,
        // "AB", "ab" and "cd" give two entries, so the counters add up to this distinct count.
        var entrada = uuids.Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        PolizaIndice indice;
        try
        {
            indice = await _indiceProvider.ObtenerAsync(empresaGuid, cancellationToken);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // In this path IndiceTotal keeps its default, and Indeterminados equals the number of
            // distinct UUIDs.
            _logger.LogWarning(ex, "[POLIZA_BATCH] INDETERMINADO: no se pudo armar el índice de la empresa {Empresa}; los {Count} UUID(s) de la página quedan indeterminados.", empresaGuid, entrada.Count);
            resultado.UuidsIndeterminados.AddRange(entrada);
            resultado.Indeterminados = entrada.Count;
            return resultado;
        }
        // IndiceTotal is the size of the whole company index, not the number of page UUIDs that
        // matched it.
        resultado.IndiceTotal = indice.GuidDocumentPorUuid.Count;

        foreach (var uuid in entrada)
        {
            // A UUID missing from the index is counted as having no póliza without calling the
            // ADD.
            var guidDocument = indice.BuscarGuidDocument(uuid);
            if (guidDocument is null)
            {
                resultado.Items.Add(new DtoPolizaBatchItem { Uuid = uuid });
                resultado.SinPoliza++;
                continue;
            }

            // The UUID is listed here before the ADD call, so one that then fails appears both in
            // UuidsEnIndice and in UuidsIndeterminados.
            resultado.UuidsEnIndice.Add(uuid);
            try
            {
                var polizas = await _addPolizaService.GetReferenciasContabilidadAsync(empresaGuid, guidDocument, cancellationToken);
                resultado.Items.Add(new DtoPolizaBatchItem { Uuid = uuid, Polizas = polizas });
                resultado.TotalRefs += polizas.Count;
                // An indexed UUID with no references counts as having no póliza. For example,
                // three UUIDs (one absent, one with 2 references, one failing) give SinPoliza 1,
                // ConPolizas 1, TotalRefs 2 and Indeterminados 1.
                if (polizas.Count > 0) resultado.ConPolizas++; else resultado.SinPoliza++;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _logger.LogWarning(ex, "[POLIZA_BATCH] INDETERMINADO: UUID {Uuid} (documento {Doc}, empresa {Empresa}): no se pudieron leer sus /referencias.", uuid, guidDocument, empresaGuid);
                resultado.UuidsIndeterminados.Add(uuid);
                resultado.Indeterminados++;
            }
        }
        return resultado;
    }
}
