/*
 * Pauses or resumes a Hangfire background job by its id, opening a connection to the current job
 * storage for each call and disposing it as soon as the call returns.
 */
using Hangfire;
using Hangfire.Storage;

namespace Britevex.Analiza.App.Services
{
    public static class SuspendJobClient
    {
        public static void MarkAsResume(string jobId)
        {
            using (var connection = JobStorage.Current.GetConnection())
            {
                connection.Resume(jobId);
            }
        }

        public static void MarkAsPause(string jobId)
        {
            using (var connection = JobStorage.Current.GetConnection())
            {
                connection.Pause(jobId);
            }
        }
    }
}
