using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Domain.Config
{
    /// <summary>
    /// Class that have all configurations set in the scheduler jobs
    /// </summary>
    public class SchedulerOptions : ISchedulerOptions
    {
        /// <summary>
        /// Determines if the scheduler is enabled or not
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Cron expression that will have the setted interval to run the job
        /// </summary>
        public string Cron { get; set; }

        /// <summary>
        /// Path where the program will scan to search new files to upload with the api
        /// </summary>
        public string ScanPathInput { get; set; }

        /// <summary>
        /// Path where the program will scan to search new files to upload with the api
        /// </summary>
        public string ScanPathProcessing { get; set; }
        
        /// <summary>
        /// Path where the program will scan to search new files processed correctly with the api
        /// </summary>
        public string ScanPathOutput { get; set; }
        
        /// <summary>
        /// Path where the program will scan to search new files that have failed the process with the api
        /// </summary>
        public string ScanPathError { get; set; }
        
        /// <summary>
        /// Determines if the Britevex XML en Línea is installed
        /// </summary>
        public bool ExistsXmlEnLinea { get; set; }
        /// <summary>
        /// Determines if the scheduler send the information downloaded by Britevex XML en Línea to the Analiza
        /// </summary>
        public bool EnabledScanXmlEnLinea { get; set; }
        /// <summary>
        /// Contains the credentials setted for the Britevex XML en Línea
        /// </summary>
        public CompaniesXmlEnLinea? CompaniesXmlEnLinea { get; set; }
    }
}
