/*
 * Contract that says whether XML-en-Línea is present and loads its companies.
 */
using Britevex.Analiza.App.Domain.Config;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IXmlEnLineaService
    {
        bool ExistsXmlEnLinea();
        Task<CompaniesXmlEnLinea> GetCompaniesXmlEnLineaAsync();
    }
}
