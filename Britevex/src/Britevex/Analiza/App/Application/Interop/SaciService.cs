/*
 * Resolves service URLs by reading a base directory from the registry, loading an XML file under
 * it, and taking the value of the first SaciClientSection 'add' element keyed SaciEndPoint. The
 * four endpoint getters share one cached SaciServerConfig: each reloads it while it is null or
 * lacks an endpoint, then appends its own operation suffix from the options and caches the result.
 * A failed lookup returns null and is retried on the next call, while a built URL is kept for the
 * life of the instance.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Xml.Linq;

namespace Britevex.Analiza.App.Application.Interop;

public class SaciService : ISaciService
{
    private readonly ILogger<SaciService> _logger;
    private readonly IAddOptions _addOptions;
    private readonly IRegistryService _registryService;
    /// <summary>
    /// Each of these four URLs is built once and never rebuilt, even if the XML file changes later.
    /// </summary>
    private string _securityEnpoint;
    private string _storageDigitalEnpoint;
    private string _documentsEnpoint;
    private string _metadataEndpoint;
    /// <summary>
    /// This config is shared by all four getters: whichever runs first loads it, and the others
    /// reuse it once its EndPoint is non-empty.
    /// </summary>
    private SaciServerConfig _saciServerConfig;

    public string GetDocumentsEnpoint()
    {
        // Reloading when EndPoint is empty, not only when the config is null, means each call
        // after a failed lookup rereads the registry and the file.
        if(_saciServerConfig == null || string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            _saciServerConfig = GetSaciServerConfig();
        }

        if (string.IsNullOrEmpty(_documentsEnpoint) && !string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            // Plain concatenation adds no separator, so any '/' between the base and the operation
            // must come from one of the two values.
            _documentsEnpoint = _saciServerConfig.EndPoint + _addOptions.DocumentsOperation;
        }
        // This is null when no endpoint could be resolved and no URL was cached earlier.
        return _documentsEnpoint;
    }

    public string GetSecurityEnpoint()
    {
        if (_saciServerConfig == null || string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            _saciServerConfig = GetSaciServerConfig();
        }

        if (string.IsNullOrEmpty(_securityEnpoint) && !string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            _securityEnpoint = _saciServerConfig.EndPoint + _addOptions.SecurityOperation;
        }
        return _securityEnpoint;
    }

    public string GetStorageDigitalEnpoint()
    {
        if (_saciServerConfig == null || string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            _saciServerConfig = GetSaciServerConfig();
        }

        if (string.IsNullOrEmpty(_storageDigitalEnpoint) && !string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            _storageDigitalEnpoint = _saciServerConfig.EndPoint + _addOptions.StorageDigitalOperation;
        }
        return _storageDigitalEnpoint;
    }

    public string GetMetadataEndpoint() 
    {
        if (_saciServerConfig == null || string.IsNullOrEmpty(_saciServerConfig.EndPoint))
        {
            _saciServerConfig = GetSaciServerConfig();
        }

        if (string.IsNullOrEmpty(_metadataEndpoint) && !string.IsNullOrEmpty(_saciServerConfig.EndPoint)) 
        {
            // This follows the same lazy pattern as the other getters, using the metadata
            // operation suffix.
            _metadataEndpoint = _saciServerConfig.EndPoint + _addOptions.MetadataOperation;
        }

        return _metadataEndpoint;
    }

    public SaciService(IAddOptions addOptions, IRegistryService registryService, ILogger<SaciService> logger)
    {
        _logger = logger;
        _addOptions = addOptions;
        _registryService = registryService;
    }

    public SaciServerConfig GetSaciServerConfig()
    {
        try
        {
            // A null base directory reports SaciExists false. This case and the missing-file case
            // are the only results that mark the service as absent.
            var validBasePath = _registryService.GetDirectorioBasePath();
            if (validBasePath == null)
            {
                _logger.LogError("No existe el registro del servicio de aplicaciones");

                return new SaciServerConfig()
                {
                    SaciExists = false,
                    Message = "No existe el registro del servicio de aplicaciones",
                    EndPoint = null
                };
            }

            // Path.Combine returns SaciConfigFile unchanged when it is an absolute path, which
            // ignores the registry directory.
            string soapPath = Path.Combine(validBasePath, _addOptions.SaciConfigFile);

            if (!File.Exists(soapPath))
            {
                _logger.LogError("El archivo de configuración no se ha encontrado en {FilePath}", soapPath);

                return new SaciServerConfig()
                {
                    SaciExists = false,
                    Message = "Configuración Saci no encontrada.",
                    EndPoint = null
                };
            }

            var xDoc = XDocument.Load(soapPath);
            // Descendants finds SaciClientSection at any depth, but only its direct 'add' children
            // are searched.
            var saciClientSectionAdds = xDoc.Descendants("SaciClientSection").Elements("add");

            XElement saciEndPoint = null;

            foreach (var o in saciClientSectionAdds)
            {
                // The null check keeps the first matching element, so later duplicates are
                // ignored. Key matching is exact and case-sensitive.
                if (o.Attribute("key") != null && o.Attribute("key").Value == "SaciEndPoint" && saciEndPoint == null) 
                {
                    saciEndPoint = o;
                }
            }
            
            // A missing key still reports SaciExists true with a null EndPoint, unlike a missing
            // registry entry or file.
            if (saciEndPoint == null)
            {
                _logger.LogWarning("La llave SaciEndPoint no se encontró en el archivo");

                return new SaciServerConfig()
                {
                    SaciExists = true,
                    Message = "La llave SaciEndPoint no existe",
                    EndPoint = null
                };
            }

            // A key element without a value attribute gives a null EndPoint while the message
            // still says the key was found.
            var saciEndpoint = saciEndPoint.Attribute("value")?.Value;

            return new SaciServerConfig()
            {
                SaciExists = true,
                Message = "La llave SaciEndPoint se encontró",
                EndPoint = saciEndpoint
            };

        }
        catch (Exception ex)
        {
            // Any exception, such as malformed XML or an unreadable file, ends here with
            // SaciExists true and a null EndPoint.
            _logger.LogError(ex, "Un error a ocurrido mientras se buscaba SaciEndPoint");

            return new SaciServerConfig()
            {
                SaciExists = true,
                Message = "Un error ha ocurrido en la lectura del archivo de configuración",
                EndPoint = null
            };
        }
    }
}
