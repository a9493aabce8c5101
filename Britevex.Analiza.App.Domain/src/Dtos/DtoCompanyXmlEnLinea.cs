/*
 * Extends CompanyXmlEnLinea with a Files list of strings, null until assigned.
 */
using Britevex.Analiza.App.Domain.Config;

namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoCompanyXmlEnLinea : CompanyXmlEnLinea
{
    public List<string> Files { get; set; }
}
