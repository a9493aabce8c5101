/*
 * Settings contract that names the XML-en-Línea program, its executable and its company database
 * source.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IXmlEnLineaOptions
    {
        string ProgramName { get; set; }
        string ExecutablePath { get; set; }
        string CompaniesDbSource { get; set; }
    }
}
