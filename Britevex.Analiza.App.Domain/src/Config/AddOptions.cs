/*
 * Settings for store access: a config file path, two key paths and the names of the security,
 * storage, documents and metadata operations, all nullable.
 */
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Domain.Config;
public class AddOptions : IAddOptions {
    public string? SaciConfigFile {get;set;}
    public string? SaciRegisterKeyPath64 {get;set;}
    public string? SaciRegisterKeyPath32 {get;set;}
    public string? SecurityOperation {get;set;}
    public string? StorageDigitalOperation {get;set;}
    public string? DocumentsOperation {get;set;}
    public string? MetadataOperation {get;set;}
    public string? ServerBritevexPropsFile { get; set;}
}
