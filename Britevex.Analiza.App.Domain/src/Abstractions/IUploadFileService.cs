using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IUploadFileService
    {
        MultipartFormDataContent CreateMultipartContent(string[] fileIndexes, string[] filePaths);

        /// <summary>
        /// Returns the id of the queued upload job.
        /// </summary>
        string EnqueueUploadFile(DtoMetadataFile metafile);

        Task UploadFileAsync(DtoMetadataFile dto);
    }
}
