/*
 * Pause and Resume for a recurring job over Hangfire's storage: the scheduler only looks at the ids in the
 * "recurring-jobs" set, so pausing takes the id out of it (its hash stays) and resuming puts it back, due now.
 */
using Hangfire.Storage;

namespace Britevex.Analiza.App.Application.Extensions;

public static class StorageConnectionExtensions
{
    private const string RECURRING_JOBS_SET = "recurring-jobs";

    public static void Pause(this IStorageConnection connection, string jobId)
    {
        using var transaction = connection.CreateWriteTransaction();
        transaction.RemoveFromSet(RECURRING_JOBS_SET, jobId);
        transaction.Commit();
    }

    public static void Resume(this IStorageConnection connection, string jobId)
    {
        if (connection.GetAllEntriesFromHash($"recurring-job:{jobId}") == null)
            return;

        using var transaction = connection.CreateWriteTransaction();
        transaction.AddToSet(RECURRING_JOBS_SET, jobId, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        transaction.Commit();
    }
}
