using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Britevex.Analiza.App.Data;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Data.Repositories;

public class SincronizacionDetalleRepository : RepositoryAnalizaBase<SincronizacionDetalle>, ISincronizacionDetalleRepository
{
    private readonly ILogger<SincronizacionDetalleRepository> _logger;
    private const int DOCS_PER_BATCH = 2000; // Documentos por lote para detalles grandes
    private const int YIELD_EVERY_N_DETAILS = 2; // Cada 2 detalles, hacer yield
    private const int YIELD_DELAY_MS = 50; // Delay para permitir actividades del UI/SignalR

    public SincronizacionDetalleRepository(BritevexAnalizaDbContext context, ILogger<SincronizacionDetalleRepository> logger) : base(context)
    {
        _logger = logger;
    }

    /// <summary>
    /// Inserta detalles en BD con pausas (yield) para permitir que actividades del UI y SignalR procesen confirmaciones.
    /// Esto evita que la inserción síncrona bloquee el servidor indefinidamente.
    /// </summary>
    public async Task AddBatchWithYieldAsync(List<SincronizacionDetalle> detalles, CancellationToken cancellationToken = default)
    {
        if (detalles == null || !detalles.Any())
        {
            _logger.LogInformation("[AddBatchWithYield] No hay detalles para insertar.");
            return;
        }

        var totalDocs = detalles.Sum(d => d.SincronizacionDocs?.Count ?? 0);
        _logger.LogInformation($"[AddBatchWithYield] ⚡ Iniciando inserción por lotes: {detalles.Count} detalles, {totalDocs} documentos totales");

        int detailsProcessed = 0;
        
        foreach (var detalle in detalles)
        {
            var docsCount = detalle.SincronizacionDocs?.Count ?? 0;
            
            // Si el detalle tiene más de DOCS_PER_BATCH documentos, insertar el detalle sin documentos primero
            if (docsCount > DOCS_PER_BATCH)
            {
                _logger.LogInformation($"[AddBatchWithYield] Detalle grande ({docsCount} docs), insertando en sub-lotes...");
                
                // Guardar los documentos temporalmente
                var allDocs = detalle.SincronizacionDocs?.ToList() ?? new List<SincronizacionDocs>();
                
                // Limpiar los documentos del detalle temporalmente
                detalle.SincronizacionDocs = new List<SincronizacionDocs>();
                
                // Insertar el detalle sin documentos (esto obtiene el ID)
                await _context.Set<SincronizacionDetalle>().AddAsync(detalle, cancellationToken);
                await _context.SaveChangesAsync(cancellationToken);
                
                // Ahora insertar los documentos en sub-lotes
                var docBatches = allDocs.Chunk(DOCS_PER_BATCH).ToList();
                int batchNum = 0;
                
                foreach (var batch in docBatches)
                {
                    // Asignar el ID del detalle a cada documento
                    foreach (var doc in batch)
                    {
                        doc.IdSincronizacionDetalle = detalle.Id;
                    }
                    
                    // Insertar documentos del lote
                    await _context.Set<SincronizacionDocs>().AddRangeAsync(batch, cancellationToken);
                    await _context.SaveChangesAsync(cancellationToken);
                    
                    // Yield cada 2 sub-lotes
                    if (++batchNum % 2 == 0)
                    {
                        await Task.Delay(YIELD_DELAY_MS, cancellationToken);
                        _logger.LogDebug($"[AddBatchWithYield] Yield después de {batchNum} sub-lotes de docs");
                    }
                }
                
                _logger.LogInformation($"[AddBatchWithYield] ✅ Detalle grande completado: {allDocs.Count} docs en {docBatches.Count} sub-lotes");
            }
            else
            {
                // Detalle normal: insertar todo junto
                await _context.Set<SincronizacionDetalle>().AddAsync(detalle, cancellationToken);
                await _context.SaveChangesAsync(cancellationToken);
            }
            
            // Yield cada N detalles completos
            if (++detailsProcessed % YIELD_EVERY_N_DETAILS == 0)
            {
                await Task.Delay(YIELD_DELAY_MS, cancellationToken);
                _logger.LogDebug($"[AddBatchWithYield] Yield después de {detailsProcessed}/{detalles.Count} detalles");
            }
        }
        
        _logger.LogInformation($"[AddBatchWithYield] ✅ Inserción completada: {detalles.Count} detalles, {totalDocs} documentos");
    }
}
