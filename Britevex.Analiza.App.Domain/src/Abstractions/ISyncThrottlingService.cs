/*
 * Contract that reports CPU usage, the sync performance profile, a recalculation of that profile
 * on demand, and whether to throttle.
 */
using Britevex.Analiza.App.Domain.Sync;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ISyncThrottlingService
    {
        SyncPerformanceProfile GetCurrentProfile();
        SyncPerformanceProfile RecalculateProfile();
        float GetCurrentCpuUsage();
        bool ShouldThrottle();
    }
}
