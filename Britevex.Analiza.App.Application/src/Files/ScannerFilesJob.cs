/*
 * Runs one scan of the input path; a call made while another scan is running returns at once.
 * Otherwise it loads the scheduler options and hands them to the preprocessing service.
 */
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Abstractions;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Files;

public class ScannerFilesJob : IScannerFilesJob
{
    private readonly IConfiguracionesService _configuracionesService;
    private readonly IPreprocessingFileService _preprocessingFileService;

    private readonly ILogger _logger;
    /// <summary>
    /// The flag is static, so the guard covers every instance in the process.
    /// </summary>
    private static bool OnExecution;

    public ScannerFilesJob(IConfiguracionesService configuracionesService, 
        IPreprocessingFileService preprocessingFileService, ILogger<ScannerFilesJob> logger)
    {
        _configuracionesService = configuracionesService;
        _preprocessingFileService = preprocessingFileService;
        _logger = logger;
    }

    public async Task ScanFilesInputPathAsync()
    {
        if(OnExecution)
            return;

        OnExecution = true;

        try
        {
            _logger.LogInformation("ScannerFilesJob: Iniciando el escaneo de archivos");
            var schedulerOptions = await _configuracionesService.GetSchedulerOptionsAsync();

            await _preprocessingFileService.PreProcessingFiles(schedulerOptions);
        }
        finally
        {
            // Clearing the flag in finally lets later runs start even after an exception in
            // loading options or in preprocessing.
            OnExecution = false;
        }
    }
}
