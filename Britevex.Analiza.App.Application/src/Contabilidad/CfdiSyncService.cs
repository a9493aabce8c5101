/*
 * Syncs tax-invoice identifiers for one company and direction. A stored cursor holds the last
 * ClFecha reached, and each round fetches a page from that point, splits it into chunks and queues
 * each chunk as an accounting-entry batch. The cursor is saved after every queued chunk, so a
 * later sweep resumes after the last chunk that succeeded. The loop ends when a page comes back
 * empty, a fetch or enqueue fails, or the cursor stops moving for too many rounds.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace Britevex.Analiza.App.Application.Contabilidad;

public partial class CfdiSyncService : ICfdiSyncService
{
    private readonly ICfdiUuidSyncClient _client;
    private readonly IPolizaBatchService _batchService;
    private readonly IUnitOfWorkAnaliza _unitOfWork;
    /// <summary>
    /// Supplies PageSize for fetches, BatchSize for chunking and MaxRepetitionsPerCursor for the
    /// stall check.
    /// </summary>
    private readonly CfdiUuidSyncOptions _options;
    private readonly ILogger<CfdiSyncService> _logger;

    /// <summary>
    /// Static, so one dictionary is shared by every instance and every sweep in the process. Keys
    /// are company:direction-param:ClFecha; the first queued chunk that ends at a key stores 0, and
    /// each later chunk ending at the same key adds 1.
    /// </summary>
    private static readonly ConcurrentDictionary<string, int> _fallosPorPosicion = new();

    public CfdiSyncService(
        ICfdiUuidSyncClient client,
        IPolizaBatchService batchService,
        IUnitOfWorkAnaliza unitOfWork,
        CfdiUuidSyncOptions options,
        ILogger<CfdiSyncService> logger)
    {
        _client       = client;
        _batchService = batchService;
        _unitOfWork   = unitOfWork;
        _options      = options;
        _logger       = logger;
    }

    public async Task SweepAsync(
        string empresaGuid,
        string rfc,
        string licenseId,
        DateTime fechaVinculacion,
        DateTime? syncDate,
        CfdiSyncDirection direction,
        string companyLink,
        CancellationToken cancellationToken = default)
    {
        // Loaded or created before the loop, so the first page starts from the position saved by
        // earlier sweeps.
        var cursor = await GetOrCreateCursorAsync(empresaGuid, rfc, licenseId, fechaVinculacion, direction);

        DateTime? cursorAnterior = null;
        int       repeticiones   = 0;

        var sistemaFacturasOrderBy = direction.ToOrderBy();

        while (true)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Stall check: the first round records ClFecha, and each later round that starts with
            // the same value counts a repeat. With MaxRepetitionsPerCursor 3, rounds 2, 3 and 4
            // starting at one ClFecha count 1, 2 and 3, and round 4 stops before fetching.
            if (cursorAnterior == cursor.ClFecha)
            {
                repeticiones++;
                if (repeticiones >= _options.MaxRepetitionsPerCursor)
                {
                    _logger.LogError(
                        "[CFDI_SYNC] Dirección {Dir} detenida para empresa {Empresa}: el cursor no avanza " +
                        "por {Reps} repeticiones consecutivas en ClFecha={ClFecha}. " +
                        "No hay forma de paginar más allá de este punto.",
                        direction, empresaGuid, repeticiones, cursor.ClFecha);
                    break;
                }
            }
            else
            {
                // Any movement resets the count, so only consecutive repeats stop the sweep.
                repeticiones   = 0;
                cursorAnterior = cursor.ClFecha;
            }

            // ── Fetch ──────────────────────────────────────────────────────────────
            IReadOnlyList<Domain.Datalake.CfdiUuidSyncData> items;
            try
            {
                // Each page starts from the cursor's ClFecha, so the sweep only moves forward
                // through the cursor updates made below.
                items = await _client.GetPageAsync(rfc, licenseId, companyLink, fechaVinculacion, syncDate, direction, _options.PageSize, syncDate, cursor.ClFecha, null, cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "[CFDI_SYNC] Error HTTP en dirección {Dir} para empresa {Empresa} con ClFecha={ClFecha}. Abortando ciclo.",
                    direction, empresaGuid, cursor.ClFecha);
                // A fetch failure ends this sweep without touching the cursor; chunks already
                // queued keep their saved positions.
                break;
            }

            if (items is null || items.Count == 0)
            {
                _logger.LogInformation("[CFDI_SYNC] Dirección {Dir} al día para empresa {Empresa}.", direction, empresaGuid);
                break;
            }

            // ── Paginar en chunks y encolar pólizas ────────────────────────────────
            var chunks = PaginarEnChunks(items, _options.BatchSize);

            for (int i = 0; i < chunks.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    var polizaBatch = await _batchService.EncolarPolizaBatchAsync(
                        chunks[i],
                        empresaGuid,
                        rfc,
                        licenseId,
                        companyLink,
                        TipoPolizaBatch.Cfdi);

                    // The cursor moves to the chunk's last item only after the batch is queued, so
                    // a failed enqueue leaves it at the previous chunk's end and the next sweep
                    // starts from there.
                    cursor.ClFecha = chunks[i][^1].ClFecha;
                    cursor.UpdatedAt = DateTime.Now;

                    // Saved per chunk rather than per page, so progress within a page survives a
                    // later failure.
                    await _unitOfWork.CfdiSyncCursorRepository.UpdateAsync(cursor);

                    // The batch action only chooses the wording of the log line.
                    var mensajes = MensajesPolizaSync.Resolver(polizaBatch.Accion);

                    _logger.LogInformation(
                        "[CFDI_SYNC] {mensaje} CFDI Emitidos para empresa {Empresa}. PolizaBatchId: {PolizaBatchId}. Accion: {Accion}",
                        mensajes.Encolado, empresaGuid, polizaBatch.PolizaBatchId, polizaBatch.Accion);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex,
                        "[CFDI_SYNC] Error encolando chunk {Chunk}/{Total} de {Dir} para empresa {Empresa}. " +
                        "ClFecha del cursor NO avanzó. Abortando ciclo.",
                        i + 1, chunks.Count, direction, empresaGuid);
                    // Return rather than break, so the outer loop ends too and no further pages
                    // are fetched.
                    return;
                }

                _fallosPorPosicion.AddOrUpdate(
                    $"{empresaGuid}:{direction.ToQueryParam()}:{chunks[i][^1].ClFecha}",
                    0,
                    (_, previos) => previos + 1);
            }
        }
    }

    // ── Helpers ───────────────────────────────────────────────────────────────

    private async Task<CfdiSyncCursor> GetOrCreateCursorAsync(
        string empresaGuid,
        string rfc,
        string licenseId,
        DateTime fechaVinculacion,
        CfdiSyncDirection direction)
    {
        // One cursor exists per company and direction.
        var cursor = await _unitOfWork.CfdiSyncCursorRepository.GetByEmpresaDireccionAsync(empresaGuid, direction);
        if (cursor is not null) return cursor;

        // No ClFecha is set here, so a new cursor starts from whatever default the entity gives
        // it.
        cursor = new CfdiSyncCursor
        {
            EmpresaGuid     = empresaGuid,
            Tenant          = rfc,
            License         = licenseId,
            Direccion       = direction,
            FechaVinculacion = fechaVinculacion,
            CreatedAt       = DateTime.Now
        };
        // Stored before it is returned, so the per-chunk UpdateAsync calls act on a saved cursor.
        await _unitOfWork.CfdiSyncCursorRepository.AddAsync(cursor);

        _logger.LogInformation(
            "[CFDI_SYNC] Cursor creado para empresa {Empresa}, dir {Dir}.",
            empresaGuid, direction.ToOrderBy());

        return cursor;
    }
}
