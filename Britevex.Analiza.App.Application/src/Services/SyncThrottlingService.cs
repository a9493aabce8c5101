using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Sync;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Services;

public class SyncThrottlingService : ISyncThrottlingService
{
    private const string LOG_PREFIX = "[THROTTLING]";
    
    private readonly ILogger<SyncThrottlingService> _logger;
    private readonly SyncPerformanceProfile _currentProfile;
    private readonly int _processorCount;
    
    public SyncThrottlingService(ILogger<SyncThrottlingService> logger)
    {
        _logger = logger;
        _processorCount = Environment.ProcessorCount;

        _currentProfile = SyncPerformanceProfile.GetProfileForCores(_processorCount);
        
        _logger.LogInformation($"{LOG_PREFIX} CPU Cores detected: {_processorCount}");
        _logger.LogInformation($"{LOG_PREFIX} Profile selected: {_currentProfile}");
        _logger.LogInformation($"{LOG_PREFIX} Configuration: ChunksParallelism={_currentProfile.ChunksParallelism}, ChunkSize={_currentProfile.ChunkSize}, S3Downloads={_currentProfile.S3DownloadsParallelism}");
    }

    /// <summary>
    /// Obtiene el perfil de desempeño actual
    /// </summary>
    public SyncPerformanceProfile GetCurrentProfile()
    {
        return _currentProfile;
    }

    /// <summary>
    /// Recalcula el perfil basado en cores (sin throttling dinámico)
    /// </summary>
    public SyncPerformanceProfile RecalculateProfile()
    {
        var newProfile = SyncPerformanceProfile.GetProfileForCores(_processorCount);

        _logger.LogInformation($"{LOG_PREFIX} Profile recalculated: {newProfile}");

        return newProfile;
    }

    /// <summary>
    /// [DEPRECATED] Retorna siempre 0% ya que no hay throttling dinámico
    /// Se mantiene por compatibilidad con código existente
    /// </summary>
    public float GetCurrentCpuUsage()
    {
        return 0f;
    }

    /// <summary>
    /// [DEPRECATED] Retorna siempre false - sin delays dinámicos
    /// Se mantiene por compatibilidad con código existente
    /// </summary>
    public bool ShouldThrottle()
    {
        return false;
    }
}
