/*
 * Where the local SACI services answer: the endpoint of each operation and the server config.
 */
using Britevex.Analiza.App.Domain.Config;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ISaciService
    {
        string GetDocumentsEnpoint();
        string GetSecurityEnpoint();
        string GetStorageDigitalEnpoint();
        string GetMetadataEndpoint();
        SaciServerConfig GetSaciServerConfig();
    }
}
