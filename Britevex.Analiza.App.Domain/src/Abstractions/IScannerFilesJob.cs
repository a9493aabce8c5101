/*
 * Contract for the job that scans the input path for files.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IScannerFilesJob
    {
        Task ScanFilesInputPathAsync();
    }
}
