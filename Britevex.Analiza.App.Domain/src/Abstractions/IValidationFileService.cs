/*
 * Contract that validates a metadata file at once, queues it for validation, or validates it
 * without uploading.
 */
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IValidationFileService
    {
        void EnqueueValidation(DtoMetadataFile metafile);
        Task ValidateFileAsync(DtoMetadataFile metafile);
        Task ValidateFileWithoutUploadAsync(DtoMetadataFile metafile);
    }
}
