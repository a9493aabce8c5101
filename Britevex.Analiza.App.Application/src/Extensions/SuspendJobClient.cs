/*
 * Pauses or resumes a Hangfire job by id; each call opens its own connection from the global
 * JobStorage.Current and disposes it when the call returns.
 */
using Hangfire;

namespace Britevex.Analiza.App.Application.Extensions;

public static class SuspendJobClient
{
    public static void MarkAsResume(string jobId)
    {
        using var connection = JobStorage.Current.GetConnection();
        connection.Resume(jobId);
    }

    public static void MarkAsPause(string jobId)
    {
        using var connection = JobStorage.Current.GetConnection();
        connection.Pause(jobId);
    }
}
