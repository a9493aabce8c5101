using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Domain.Config
{
    /// <summary>
    /// Represent the configuration of the Britevex XML en Línea
    /// </summary>
    public class XmlEnLineaOptions : IXmlEnLineaOptions
    {
        /// <summary>
        /// Name of the program installed
        /// </summary>
        public string ProgramName { get; set; }
        /// <summary>
        /// Path where the program is installed
        /// </summary>
        public string ExecutablePath { get; set; }
        /// <summary>
        /// source that contains the configured companies 
        /// </summary>
        public string CompaniesDbSource { get; set; }
    }
}
