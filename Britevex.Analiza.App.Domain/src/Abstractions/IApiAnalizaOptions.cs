/*
 * Settings contract for the analysis API: a base URL, a security URI, and one operation path per
 * endpoint, covering Anexo 24 and CFDI uploads and listings, indicators, companies and sync.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IApiAnalizaOptions
    {
        string ApiUrlBase { get; set; }

        string ApiSecUri { get; set; }
        string Anexo24UploadOperation { get; set; }
        string Anexo24FilesOperation { get; set; }
        string CfdiUploadOperation { get; set; }
        string CfdiFilesOperation { get; set; }
        string GetGlobalIndicatorOperation { get; set; }
        string GetPersonalIndicatorOperation { get; set; }
        string CreatePersonalIndicatorOperation { get; set; }
        string GetCompaniesOperation { get; set; }
        string AddSynchronizationOperation { get; set; }
        string MasterPortalCompanies { get; set; }
    }
}
