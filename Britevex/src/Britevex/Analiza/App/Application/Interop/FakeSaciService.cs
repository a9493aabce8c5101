/*
 * Implements ISaciService with fixed local endpoints and no registry or file access.
 * GetSaciServerConfig always reports SACI as present, and GetDirectorioBasePath returns null.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using System.Xml.XPath;

namespace Britevex.Analiza.App.Application.Interop;

public class FakeSaciService : ISaciService
{
    /// <summary>
    /// This constant is used only as the EndPoint reported by GetSaciServerConfig. The other
    /// getters return their own literal strings on the same host.
    /// </summary>
    const string URL_NGROK_SERVICE = "http://localhost:9080";

    public string GetDirectorioBasePath()
    {
        // Callers that need a base directory get null here instead of a path.
        return null;
    }

    public string GetDocumentsEnpoint()
    {
        return "http://localhost:9080/saci/storageRestServices/addapi/documentos/";
    }

    public SaciServerConfig GetSaciServerConfig()
    {
        return new SaciServerConfig()
        {
            SaciExists = true,
            EndPoint = URL_NGROK_SERVICE
        };
    }

    public string GetSecurityEnpoint()
    {
        return "http://localhost:9080/saci/sacisecurity";
    }

    public string GetStorageDigitalEnpoint()
    {
        return "http://localhost:9080/saci/digitalstorage";
    }
    
    public string GetMetadataEndpoint() 
    {
        return "http://localhost:9080/saci/storageRestServices/addapi/metadata";
    }
}
