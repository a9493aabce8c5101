/*
 * Query parameters for listing uploaded CFDI files; TenantId and LicenseId start as null despite
 * their non-null types, so callers must set them.
 */
namespace Britevex.Analiza.App.Domain.Models;

public class GetCfdiFilesParams {
    public string TenantId {get;set;} = null!;
    public string LicenseId {get;set;} = null!;
    public int PageIndex {get;set;} = 0;
    public int PageSize {get;set;}
    public string? Search {get;set;} = null;
    public string? CreationDate {get;set;} = null;
    public string? DocumentType {get;set;} = null;
    public string? Sort {get;set;} = null;
}
