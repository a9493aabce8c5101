/*
 * Creates a synchronization record and starts the section upload step for it, and reads
 * synchronization records and monthly summaries back through the unit of work.
 * StartSynchronizationAsync commits the new record before calling PrepareSectionUploadsAsync. That
 * method resolves the base directory and the company RFC and hands them, with the job id and
 * section, to SeccionUploadFilesAsync.
 */
using Britevex.Analiza.App.Application.Specifications.Synchronization;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using GraphQL.Client.Abstractions;
using Hangfire;
using LiteDB;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService {
    public async Task<Sincronizacion> StartSynchronizationAsync(string? seccion = null) {
        // An empty string is stored when the entry assembly or its version is unavailable.
        string version = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "";
        var sync = new Sincronizacion {
            IdEmpresa = _sessionService.ClaveEmpresaPAC,
            FechaInicio = DateTime.UtcNow,
            VersionApp = version
        };
        _unitOfWork.Sincronizaciones.Add(sync);
        // The record is committed before the upload step, which receives its
        // IdSincronizacionAnaliza as the job id.
        await _unitOfWork.CommitAsync();

        await PrepareSectionUploadsAsync(sync.IdSincronizacionAnaliza, seccion);
        // Returns the created record, not the value returned by PrepareSectionUploadsAsync.
        return sync;
    }

    public async Task<Sincronizacion> PrepareSectionUploadsAsync(string jobId, string? seccion = null){
        try {
            var sesion = _unitOfWork.Sesiones.GetSesion();
            // The session path wins unless there is no session or its path is null or whitespace.
            // In that case settings.RutaXMLsClienteDefault is used.
            var settings = _unitOfWork.Settings.Get();
            // Obtener ruta de trabajo de sesión o default
            var directorioBase = string.IsNullOrWhiteSpace(sesion?.RutaSincronizacion)
                ? settings.RutaXMLsClienteDefault
                : sesion.RutaSincronizacion;
            var empresaRfc= _sessionService.EmpresaRfc;

            return await SeccionUploadFilesAsync(jobId, seccion, directorioBase, empresaRfc);
        }
        catch(Exception ex) {
            _logger.LogError(ex, "[SYNC-UPLOADS] Error al cargar en Hangfire el JOB");
            throw;
        }
    }

    public async Task<Sincronizacion> GetSynchronizationAsync(string jobId){
        var filter = new SynchronizationByJobIdSpecification(jobId);

        Sincronizacion? entity = await _unitOfWork.Sincronizaciones.FirstOrDefaultAsync(filter);
        // Never returns null. An unknown job id throws InvalidOperationException instead.
        if (entity is null)
            throw new InvalidOperationException($"No se encontró la sincronización con id: {jobId}");
        return entity;
    }

    public async Task<IEnumerable<SincronizacionSummary>> GetSynchronizationsSummaryByMonth(int year, int month){
        // The specification takes the month before the year, the reverse of this method's
        // parameter order.
        var filter = new SynchronizationSummarySpecification(month, year);
        var summaryResult = await _unitOfWork.SincronizacionSummaries.FindAsync(filter);
        return summaryResult;
    }
}
