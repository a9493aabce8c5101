/*
 * API settings: base URL, a security URI, and operation names for Anexo 24 and CFDI upload and
 * listing, indicators, companies and sync registration, plus the portal company list. All are
 * nullable strings with no defaults, so an unset value reads as null.
 */
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Domain.Config;

public class ApiAnalizaOptions: IApiAnalizaOptions{

    public string? ApiUrlBase {get;set;}
    public string? ApiSecUri {get;set;}
    public string? Anexo24UploadOperation {get;set;}
    public string? Anexo24FilesOperation {get;set;}
    public string? CfdiUploadOperation {get;set;}
    public string? CfdiFilesOperation {get;set;}
    public string? GetGlobalIndicatorOperation {get;set;}
    public string? GetPersonalIndicatorOperation {get;set;}
    public string? CreatePersonalIndicatorOperation {get;set;}
    public string? GetCompaniesOperation {get;set;}
    public string? AddSynchronizationOperation {get;set;}
    
    /// <summary>
    /// Portales empresa que deben recibir polizas, con coma como separador.
    /// </summary>
    public string? MasterPortalCompanies { get; set; }
}
