/*
 * Scheduler options kept in a JSON file beside the SQLite database ({database}.SchedulerOptions.json);
 * until the first save they are the SchedulerOptions settings section.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.App.Application.Services;

public class ConfiguracionesService : IConfiguracionesService
{
    private readonly SchedulerOptions _settings;
    private readonly string _filePath;
    private readonly ILogger<ConfiguracionesService> _logger;

    public ConfiguracionesService(SchedulerOptions settings, IDbOptions dbOptions, ILogger<ConfiguracionesService> logger)
    {
        _settings = settings;
        _filePath = Path.ChangeExtension(string.IsNullOrEmpty(dbOptions.AnalizaDatabaseName) ? "ValreTix.sqlite" : dbOptions.AnalizaDatabaseName, ".SchedulerOptions.json");
        _logger = logger;
    }

    public async Task<SchedulerOptions> GetSchedulerOptionsAsync()
    {
        // Resumes off the caller's context: ProcessingFilesViewModel waits on this call on the UI thread.
        var json = File.Exists(_filePath) ? JObject.Parse(await File.ReadAllTextAsync(_filePath).ConfigureAwait(false)) : ToJson(_settings);
        var companies = (string?)json[nameof(SchedulerOptions.CompaniesXmlEnLinea)];
        json.Remove(nameof(SchedulerOptions.CompaniesXmlEnLinea));
        var options = json.ToObject<SchedulerOptions>()!;
        options.CompaniesXmlEnLinea = new CompaniesXmlEnLinea(companies);
        return options;
    }

    public async Task<bool> SaveSchedulerOptionsAsync(SchedulerOptions schedulerOptions)
    {
        try
        {
            await File.WriteAllTextAsync(_filePath, ToJson(schedulerOptions).ToString());
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "No se pudo guardar la configuración del escáner en {FilePath}", _filePath);
            return false;
        }
    }

    // The companies are kept as the JSON text of the settings section (CompaniesXmlEnLinea reads and writes that text).
    private static JObject ToJson(SchedulerOptions options)
    {
        var json = JObject.FromObject(options);
        json[nameof(SchedulerOptions.CompaniesXmlEnLinea)] = options.CompaniesXmlEnLinea?.ToString();
        return json;
    }
}
