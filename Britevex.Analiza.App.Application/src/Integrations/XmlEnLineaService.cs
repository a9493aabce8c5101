/*
 * Inspects the local XmlEnLinea installation. It reports whether the configured executable path
 * exists and reads every company from that tool's LiteDB database. Before opening the database, it
 * checks the file named in the Filename= part of the configured connection string. On the failures
 * they catch, both public methods log and return a fallback (false, or an empty company list)
 * instead of throwing.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using LiteDB;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Integrations;

public class XmlEnLineaService : IXmlEnLineaService
{
    private readonly ILogger<XmlEnLineaService> _logger;
    private readonly IXmlEnLineaOptions _xmlEnLineaOptions;

    public XmlEnLineaService(IXmlEnLineaOptions xmlEnLineaOptions, ILogger<XmlEnLineaService> logger)
    {
        _xmlEnLineaOptions = xmlEnLineaOptions;
        _logger = logger;
    }

    /// <summary>
    /// Any exception, including one raised while reading the options, is logged and returns false.
    /// </summary>
    public bool ExistsXmlEnLinea()
    {
        try
        {
            var result = ExistsXmlEnLineaExecutable();
            _logger.LogInformation($"Ejecutable de BriteVex XML en Linea Detectado:{result}");
            return result;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error al verificar la existencia de XmlEnLinea en el registro de Windows");
            return false;
        }
    }

    private bool ExistsXmlEnLineaExecutable()
    {
        if (File.Exists(_xmlEnLineaOptions.ExecutablePath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Splits the string on semicolons and returns the text after the first part that starts
    /// exactly with Filename=. For example, Filename=data.db;Connection=shared gives data.db. The
    /// match is case-sensitive and does not trim spaces, so " Filename=x" is not found and the
    /// method returns null.
    /// </summary>
    private string ExtractFilename(string connectionString)
    {
        var parts = connectionString.Split(';');
        foreach (var part in parts)
        {
            if (part.StartsWith("Filename="))
            {
                return part.Substring("Filename=".Length);
            }
        }

        return null;
    }

    public Task<CompaniesXmlEnLinea> GetCompaniesXmlEnLineaAsync()
    {
        // Only LiteException is caught. The method is not async, so any other exception is thrown
        // straight to the caller rather than through the returned task.
        try
        {
            var filename = ExtractFilename(_xmlEnLineaOptions.CompaniesDbSource);
            // When there is no Filename= part, the file check is skipped and LiteDatabase opens
            // the string as given.
            if (filename != null && !File.Exists(filename))
            {
                _logger.LogError("No se encontró la base de datos de empresas de BriteVex Xml En Linea");
                return Task.FromResult(new CompaniesXmlEnLinea([]));
            }

            using var db = new LiteDatabase(_xmlEnLineaOptions.CompaniesDbSource);

            var companies = db.GetCollection<CompanyXmlEnLinea>("Companies");
            var companiesEnLinea = companies.FindAll();

            var result = new List<CompanyXmlEnLinea>();
            // FindAll is enumerated into a list here, while the database is still open, because
            // the using declaration disposes it when the method returns.
            foreach (var companyEnLinea in companiesEnLinea)
            {
                result.Add(companyEnLinea);
            }

            return Task.FromResult(new CompaniesXmlEnLinea(result));
        }
        catch (LiteException e)
        {
            _logger.LogError(e,
                "Error al obtener las empresas de XmlEnLinea, revise que su instalación este correcta y tenga compañias generadas.");
            return Task.FromResult(new CompaniesXmlEnLinea([]));
        }
    }
}
