/*
 * Contract that runs file pre-processing with the given scheduler settings.
 */
using Britevex.Analiza.App.Domain.Config;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPreprocessingFileService
    {
        Task PreProcessingFiles(SchedulerOptions schedulerOptions);
    }
}
