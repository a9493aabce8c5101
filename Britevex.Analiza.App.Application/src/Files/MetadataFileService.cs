/*
 * Tracks per-file processing metadata keyed by content hash: it reports whether a hash has failed,
 * lists files still in progress, and inserts or updates a record. Upserts go through a static
 * semaphore shared by every instance in the process, so concurrent callers pass one at a time
 * through the lookup, change and save sequence.
 */
namespace Britevex.Analiza.App.Application.Files;

using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public class MetadataFileService : IMetadataFileService
{
    private readonly IUnitOfWorkAnaliza _unitOfWorkAnaliza;
    private readonly ILogger<MetadataFileService>? _logger;
    /// <summary>
    /// Static with a count of 1, so only one upsert across all instances is inside the
    /// read-modify-save section at any moment.
    /// </summary>
    private static readonly SemaphoreSlim _dbOperationSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// The logger is optional; every log call uses the null-conditional operator, so omitting it
    /// only drops error logs.
    /// </summary>
    public MetadataFileService(
        IUnitOfWorkAnaliza unitOfWorkAnaliza,
        ILogger<MetadataFileService>? logger = null)
    {
        this._unitOfWorkAnaliza = unitOfWorkAnaliza;
        this._logger = logger;
    }

    public async Task<bool> EsErroneo(string hash)
    {
        // True when any record with this hash has Error status; a hash with only successful or
        // in-progress records gives false.
        var result = (await this._unitOfWorkAnaliza.MetadataFileRepository.GetAsync(f => f.Hash == hash && f.Status == Domain.Entities.FileStatus.Error)).FirstOrDefault();

        return result != null;
    }

    public async Task<List<DtoMetadataFile>> GetMetadataFileOnProcessAsync()
    {
        // In progress means any status other than Success and Error.
        var result = await this._unitOfWorkAnaliza.MetadataFileRepository.GetAsync(f => f.Status != Domain.Entities.FileStatus.Success && f.Status != Domain.Entities.FileStatus.Error);

        if (result == null)
        {
            return new List<DtoMetadataFile>();
        }

        // Each matching entity is converted through DtoMetadataFile.FromEntity.
        var metadataResponse = result.Select(DtoMetadataFile.FromEntity).ToList();

        return metadataResponse;
    }

    public async Task<bool> UpsertMetadataFileAsync(DtoMetadataFile metadataFile)
    {
        try
        {
            // Esperar acceso exclusivo usando semáforo
            await _dbOperationSemaphore.WaitAsync();

            try
            {
                // Añadir un pequeño delay para evitar múltiples accesos simultáneos
                await Task.Delay(50);

                var repository = _unitOfWorkAnaliza.MetadataFileRepository;

                // Usar FirstOrDefault en vez de SingleOrDefault para evitar excepciones cuando hay duplicados
                var existingFile = (await repository.GetAsync(f => f.Hash == metadataFile.Hash, null, string.Empty, false)).FirstOrDefault();

                if (existingFile != null)
                {
                    // A record already at Success is left unchanged and reported as saved, so
                    // later updates cannot move a finished file back to another status.
                    if (existingFile.Status == Domain.Entities.FileStatus.Success)
                    {
                        return true;
                    }

                    // Actualizar solo los campos necesarios si existe
                    if (metadataFile.EndAt.HasValue)
                        existingFile.EndAt = metadataFile.EndAt;

                    if (metadataFile.ValidationAt.HasValue)
                        existingFile.ValidationAt = metadataFile.ValidationAt;

                    // Actualizar TenantId si se proporcionó y es diferente al actual
                    if (metadataFile.TenantId != null && existingFile.TenantId != metadataFile.TenantId)
                        existingFile.TenantId = metadataFile.TenantId;

                    // Null EndAt, ValidationAt or TenantId keep stored values, but Status,
                    // FileType and ErrorMessage are always overwritten, so a null ErrorMessage
                    // clears an earlier one.
                    existingFile.Status = metadataFile.Status;
                    existingFile.FileType = metadataFile.FileType;

                    existingFile.ErrorMessage = metadataFile.ErrorMessage;

                    await repository.UpdateAsync(existingFile);
                }
                else
                {
                    // An unknown hash is inserted as a new record built from the DTO.
                    await repository.AddAsync(metadataFile.ToEntity());
                }

                var result = await _unitOfWorkAnaliza.Complete();
                // Zero affected rows still counts as success; only a thrown exception yields
                // false.
                return result >= 0;
            }
            catch (Exception ex)
            {
                // Errors during lookup or save are logged and reported as false; the finally block
                // still releases the semaphore.
                this._logger?.LogError(ex, "Error updating metadata for file: " + metadataFile.Name);
                return false;
            }
            finally
            {
                // Liberar el semáforo en el bloque finally
                _dbOperationSemaphore.Release();
            }
        }
        catch (Exception ex)
        {
            // Catches failures outside the guarded section, such as from WaitAsync itself, before
            // the semaphore is held.
            this._logger?.LogError(ex, $"Critical error in UpsertMetadataFileAsync for file: {metadataFile.Name}");
            return false;
        }
    }
}
