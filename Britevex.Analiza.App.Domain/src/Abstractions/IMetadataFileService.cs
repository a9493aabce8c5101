/*
 * Contract over stored file metadata that checks a hash for the error state, lists in-process
 * entries and upserts one entry.
 */
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IMetadataFileService
    {
        Task<bool> EsErroneo(string hash);
        Task<List<DtoMetadataFile>> GetMetadataFileOnProcessAsync();
        Task<bool> UpsertMetadataFileAsync(DtoMetadataFile metadataFile);
    }
}
