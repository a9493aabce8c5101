namespace Britevex.Analiza.App.Domain.Sync;

/// <summary>
/// Nivel de rendimiento de un <see cref="SyncPerformanceProfile"/>.
/// </summary>
public enum PerformanceLevel
{
    Low,
    Medium,
    High
}
