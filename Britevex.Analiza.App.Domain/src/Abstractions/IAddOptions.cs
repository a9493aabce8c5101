/*
 * Settings contract for SAAC: the config file path, the 64-bit and 32-bit registry key paths, the
 * operation names, and a properties file path.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IAddOptions
    {
        string SaciConfigFile { get; set; }
        string SaciRegisterKeyPath64 { get; set; }
        string SaciRegisterKeyPath32 { get; set; }
        string SecurityOperation { get; set; }
        string StorageDigitalOperation { get; set; }
        string DocumentsOperation { get; set; }
        string MetadataOperation { get; set; }
        string ServerBritevexPropsFile { get; set; }
    }
}
