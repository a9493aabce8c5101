/*
 * Contract that pre-processes one file for a tenant, license and batch, using processing and
 * output folders, and returns metadata records.
 */
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions.Files
{
    public interface IFileOperationsService
    {
        Task<List<DtoMetadataFile>> PreProcessFile(FileInfo file, string scanPathProcessing,
            string scanPathOuput, string tenantId, string licenseId, Guid batchId, string zipName = "");
    }
}
