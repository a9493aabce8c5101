/*
 * Settings contract for the scheduled file scan: on/off, its cron, the scan folders and the
 * XML-en-Línea companies.
 */
using Britevex.Analiza.App.Domain.Config;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ISchedulerOptions
    {
        bool Enabled { get; set; }
        string Cron { get; set; }
        string ScanPathInput { get; set; }
        string ScanPathProcessing { get; set; }
        string ScanPathOutput { get; set; }
        string ScanPathError { get; set; }
        bool ExistsXmlEnLinea { get; set; }
        bool EnabledScanXmlEnLinea { get; set; }
        CompaniesXmlEnLinea? CompaniesXmlEnLinea { get; set; }
    }
}
