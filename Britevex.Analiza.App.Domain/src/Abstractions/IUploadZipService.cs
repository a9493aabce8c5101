/*
 * Contract that uploads the zip files described by a list of zip metadata.
 */
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IUploadZipService
    {
        Task UploadZipFilesAsync(List<DtoZipMetadata> zipMetadatas);
    }
}
