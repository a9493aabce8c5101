namespace Britevex.Analiza.App.Application.Files;

using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Caso de uso: Obtener los últimos archivos subidos
/// </summary>
public sealed class GetLastFilesUploaded : IGetLastFilesUploaded
{
    /// <summary>
    /// Service para ejecutar consultas.
    /// </summary>
    private readonly IUnitOfWorkAnaliza _unitOfWork;
    private readonly ILogger<GetLastFilesUploaded> _logger;
    private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

    public GetLastFilesUploaded(
        IUnitOfWorkAnaliza unitOfWork,
        ILogger<GetLastFilesUploaded> logger)
    {
        _unitOfWork = unitOfWork;
        _logger = logger;
    }

    /// <summary>
    /// Obtiene los últimos archivos subidos usando semáforo y sincronización Task
    /// </summary>
    /// <returns>Lista de archivos subidos recientemente</returns>
    public async Task<List<LastFilesUploaded>> ExecuteAsync()
    {
        try
        {
            // Esperar acceso exclusivo usando semáforo
            await _semaphore.WaitAsync();

            try
            {
                // Añadir un pequeño delay para evitar múltiples accesos simultáneos
                await Task.Delay(100);

                var response = await _unitOfWork.LastFilesUploadedRepository.GetAsync();
                return (List<LastFilesUploaded>)response;
            }
            finally
            {
                // Liberar el semáforo siempre
                _semaphore.Release();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al obtener los últimos archivos subidos");
            return [];
        }
    }
}
