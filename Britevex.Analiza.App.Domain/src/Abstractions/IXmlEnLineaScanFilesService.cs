/*
 * Contract for taking XML-en-Línea files through a scan: list each company's files from its config
 * (possibly null), validate them, then move them to processing under a batch id, yielding file
 * metadata, or back to input.
 */
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IXmlEnLineaScanFilesService
    {
        Task<List<DtoCompanyXmlEnLinea>?> GetCompanyFiles(CompaniesXmlEnLinea companiesXml);
        Task<List<DtoMetadataFile>> MoveCompanyFilesToProcessing(List<DtoCompanyXmlEnLinea> dtoCompanies, string scanPathProcessing, Guid batchId);
        Task MoveCompanyFilesToPending(List<DtoCompanyXmlEnLinea> dtoCompanies, string ScanPathInput);
        Task<List<DtoCompanyXmlEnLinea>> ValidCompanyFilesAsync(List<DtoCompanyXmlEnLinea> dtoCompanies);
    }
}
