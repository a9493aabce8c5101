using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Britevex.Analiza.App.Application.ApiAnaliza;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Datalake;
using System.Collections.Generic;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// Orquesta la construcción y el envío del lote de pólizas. La decisión de QUÉ pólizas traer
/// (referencias o cotejo por SP) vive en la estrategia inyectada.
/// </summary>
public class PolizaBatchService : IPolizaBatchService
{
    private readonly IPolizaDiscoveryStrategy _discovery;
    private readonly IPolizaApiClient _apiClient;
    private readonly IPolizaOutboxService _outboxService;
    private readonly IPolizaVinculacionProvider _vinculacionProvider;
    private readonly IPolizaCoberturaTracker _cobertura;
    private readonly ILogger<PolizaBatchService> _logger;

    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public PolizaBatchService(
        IPolizaDiscoveryStrategy discovery,
        IPolizaApiClient apiClient,
        IPolizaOutboxService outboxService,
        IPolizaVinculacionProvider vinculacionProvider,
        IPolizaCoberturaTracker cobertura,
        ILogger<PolizaBatchService> logger)
    {
        _discovery = discovery;
        _apiClient = apiClient;
        _outboxService = outboxService;
        _vinculacionProvider = vinculacionProvider;
        _cobertura = cobertura;
        _logger = logger;
    }

    private async Task<(DtoPolizaBatchEnvelope Envelope, DtoPolizaDescubrimiento Descubrimiento)> BuildEnvelopeAsync(
        string empresaGuid, IEnumerable<string> uuids, bool hasMore, CancellationToken cancellationToken)
    {
        var descubrimiento = await DescubrirConLogsAsync(empresaGuid, uuids, cancellationToken);
        var items = descubrimiento.Items;
        var vinculacion = await _vinculacionProvider.GetAsync(empresaGuid, cancellationToken);

        var envelope = new DtoPolizaBatchEnvelope
        {
            AddCompanyGuid = string.IsNullOrWhiteSpace(vinculacion.AddCompanyGuid) ? empresaGuid : vinculacion.AddCompanyGuid,
            ProviderId = vinculacion.ProviderId,
            SyncCompany = new DtoSyncCompany { Id = vinculacion.SyncCompanyId, Name = vinculacion.SyncCompanyName },
            HasMore = hasMore,
            Items = items
        };
        return (envelope, descubrimiento);
    }

    /// <summary>
    /// Arma los items (una por UUID, con su slice de pólizas y el guidPoliza del enlace) sin enviar nada
    /// al API.
    /// </summary>
    public async Task<List<DtoPolizaBatchItem>> BuildBatchAsync(
        string empresaGuid,
        IEnumerable<string> uuids,
        CancellationToken cancellationToken = default)
    {
        var resultado = await DescubrirConLogsAsync(empresaGuid, uuids, cancellationToken);
        return resultado.Items;
    }

    /// <summary>
    /// Corre el descubrimiento y deja en el log, ANTES de mandar nada: qué modo se usó, qué pasó con cada
    /// UUID (con pólizas / sin póliza / indeterminado) y la vigilancia del <c>guidPoliza</c>:
    /// cuántos guidrelacionado vienen vacíos y cuántos distintos hay en el lote.
    /// </summary>
    private async Task<DtoPolizaDescubrimiento> DescubrirConLogsAsync(
        string empresaGuid,
        IEnumerable<string> uuids,
        CancellationToken cancellationToken = default)
    {
        var entrada = uuids as IReadOnlyList<string> ?? uuids.ToList();
        var resultado = await _discovery.DescubrirAsync(empresaGuid, entrada, cancellationToken);
        var items = resultado.Items;

        VerificarQueNoSePierdaNingunUuid(empresaGuid, entrada, resultado);

        _logger.LogInformation(
            "[POLIZA_BATCH] Lote armado por '{Modo}' (empresa {Empresa}): {Total} UUIDs → {Con} con pólizas ({Refs} referencias), {Sin} sin póliza, {Indet} indeterminados.",
            _discovery.Nombre, empresaGuid, items.Count + resultado.Indeterminados,
            resultado.ConPolizas, resultado.TotalRefs, resultado.SinPoliza, resultado.Indeterminados);

        var guidPolizas = items.SelectMany(i => i.Polizas).Select(p => p.Guidrelacionado).ToList();
        int sinGuid = guidPolizas.Count(g => string.IsNullOrWhiteSpace(g));
        var distintos = guidPolizas.Where(g => !string.IsNullOrWhiteSpace(g))
                                   .Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        _logger.LogInformation(
            "[POLIZA_BATCH] Doble check guidPoliza (empresa {Empresa}): {Refs} referencias, {Distintos} guidrelacionado distintos, {SinGuid} sin guidrelacionado.",
            empresaGuid, guidPolizas.Count, distintos.Count, sinGuid);

        if (sinGuid > 0)
        {
            _logger.LogWarning(
                "[POLIZA_BATCH] {SinGuid} referencia(s) sin guidrelacionado: esas pólizas no tendrán id único y podrían pisarse en Datalake.",
                sinGuid);
        }

        _logger.LogDebug("[POLIZA_BATCH] guidrelacionado distintos del lote: {Lista}", string.Join(", ", distintos));

        return resultado;
    }

    /// <summary>
    /// Compara los UUIDs de entrada (sin duplicados) contra los que devolvió el descubrimiento
    /// (items + indeterminados) y registra un error si alguno se perdió o apareció de más.
    /// </summary>
    private void VerificarQueNoSePierdaNingunUuid(string empresaGuid, IReadOnlyList<string> entrada, DtoPolizaDescubrimiento resultado)
    {
        var salidaUuids = new HashSet<string>(
            resultado.Items.Select(i => i.Uuid).Concat(resultado.UuidsIndeterminados),
            StringComparer.OrdinalIgnoreCase);

        var entradaUnicos = new HashSet<string>(entrada, StringComparer.OrdinalIgnoreCase);

        var perdidos = entradaUnicos.Except(salidaUuids, StringComparer.OrdinalIgnoreCase).ToList();
        var inventados = salidaUuids.Except(entradaUnicos, StringComparer.OrdinalIgnoreCase).ToList();

        if (perdidos.Count == 0 && inventados.Count == 0) return;

        _logger.LogError(
            "[POLIZA_BATCH] ❌ LEY ROTA en esta página (empresa {Empresa}, modo '{Modo}'): entraron {Entrada} UUID(s) del Datalake y el descubrimiento devolvió {Salida} ({Items} items + {Indet} indeterminados). PERDIDOS: {Perdidos}. INVENTADOS: {Inventados}. El envelope viajaría incompleto sin que ningún error lo delate.",
            empresaGuid, _discovery.Nombre, entradaUnicos.Count, salidaUuids.Count,
            resultado.Items.Count, resultado.UuidsIndeterminados.Count,
            perdidos.Count == 0 ? "(ninguno)" : string.Join(",", perdidos.Take(20)),
            inventados.Count == 0 ? "(ninguno)" : string.Join(",", inventados.Take(20)));
    }

    /// <summary>
    /// [DIRECTO] Construye el lote y lo envía al API al instante, sin pasar por el Outbox.
    /// </summary>
    public async Task<HttpResponseMessage> SendBatchAsync(
        string empresaGuid,
        List<string> uuids,
        string tenant,
        string license,
        string companyLink,
        bool hasMore = true,
        CancellationToken cancellationToken = default)
    {
        var (envelope, descubrimiento) = await BuildEnvelopeAsync(empresaGuid, uuids, hasMore, cancellationToken);

        _cobertura.RegistrarLote(empresaGuid, uuids, descubrimiento, true, hasMore);

        int totalPolizas = envelope.Items.Sum(i => i.Polizas.Count);

        _logger.LogInformation(
            "[POLIZA_BATCH] Enviando batch al API. UUIDs: {Uuids}, Pólizas: {Polizas}, addCompanyGuid: {Add}, syncCompany: {Sync}, hasMore: {HasMore}, CompanyLink: {Link}",
            envelope.Items.Count, totalPolizas, envelope.AddCompanyGuid, envelope.SyncCompany.Id, envelope.HasMore, companyLink);

        var payload = JsonSerializer.Serialize(envelope, _jsonOptions);
        var response = await _apiClient.SendPolizasBatchAsync(tenant, license, companyLink, payload, "direct", cancellationToken);
        var body = await response.Content.ReadAsStringAsync(cancellationToken);

        if (response.IsSuccessStatusCode)
            _logger.LogInformation("[POLIZA_BATCH] POST /api/v1/polizas OK ({Status}). Respuesta: {Body}", response.StatusCode, body);
        else
            _logger.LogWarning("[POLIZA_BATCH] POST /api/v1/polizas falló ({Status}). Respuesta: {Body}", response.StatusCode, body);

        return response;
    }

    /// <summary>
    /// Construye el lote, lo valida y lo deja en el Outbox continuo (POLIZAS). El drainer lo entrega sin
    /// bloquear. No espera la respuesta del API.
    /// </summary>
    public async Task<DtoPolizaBatchEncolado> BuildAndEnqueueAsync(
        string empresaGuid,
        List<string> uuids,
        string tenant,
        string license,
        string companyLink,
        bool hasMore,
        CancellationToken cancellationToken = default)
    {
        var (envelope, descubrimiento) = await BuildEnvelopeAsync(empresaGuid, uuids, hasMore, cancellationToken);

        // No se encola un lote donde quedaron UUIDs indeterminados: se reintenta completo.
        if (descubrimiento.Indeterminados > 0)
        {
            _logger.LogWarning(
                "[POLIZA_BATCH] Página NO encolada (empresa {Empresa}): {Indet} de {Total} UUID(s) quedaron INDETERMINADOS por fallo de lectura del ADD. El cursor no debe avanzar; se reintenta completa.",
                empresaGuid, descubrimiento.Indeterminados, uuids.Count);
            _cobertura.RegistrarLote(empresaGuid, uuids, descubrimiento, false, hasMore);

            return new DtoPolizaBatchEncolado(
                null,
                descubrimiento.Indeterminados,
                descubrimiento.UuidsIndeterminados);
        }

        var fila = await _outboxService.EnqueueAsync(empresaGuid, envelope, tenant, license, companyLink, cancellationToken);
        _cobertura.RegistrarLote(empresaGuid, uuids, descubrimiento, true, hasMore);
        _logger.LogInformation("[POLIZA_BATCH] Batch encolado en Outbox (BatchId {BatchId}, fila {Id}, hasMore {HasMore}). El drainer lo entregará.", fila.BatchId, fila.Id, envelope.HasMore);
        return DtoPolizaBatchEncolado.Ok(fila.Id);
    }

    /// <summary>
    /// Encola el lote de un chunk del barrido del Datalake (<see cref="BuildAndEnqueueAsync"/>). Un lote retenido por
    /// indeterminados lanza, para que el cursor del barrido no avance y el chunk se reintente completo.
    /// </summary>
    public async Task<DtoPolizaBatchEncolado> EncolarPolizaBatchAsync(
        IReadOnlyList<CfdiUuidSyncData> chunk,
        string empresaGuid,
        string tenant,
        string license,
        string companyLink,
        TipoPolizaBatch tipo,
        CancellationToken cancellationToken = default)
    {
        var uuids = chunk.Select(c => c.TfdUuid).ToList();
        var encolado = await BuildAndEnqueueAsync(empresaGuid, uuids, tenant, license, companyLink, true, cancellationToken);
        if (encolado.HuboIndeterminados)
            throw new InvalidOperationException(
                $"Lote {tipo} de la empresa {empresaGuid} retenido: {encolado.Indeterminados} UUID(s) indeterminados ({string.Join(",", encolado.UuidsIndeterminados.Take(20))}).");
        return encolado;
    }

}
