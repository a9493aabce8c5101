/*
 * Validates an Anexo24 XML already loaded into memory and reports which known company it belongs
 * to. The document kind is chosen by substring: Balanza markers are checked before Catalogo
 * markers, and anything else is rejected. Either branch converts the XML to JSON, builds the
 * matching model, and requires its RFC to equal a company RFC exactly. The result carries that RFC
 * on success, or only a message on failure.
 */
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions.Validations;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.Prx.Domain.Anexo24.Balanza13.Models;
using Britevex.Analiza.Prx.Domain.Anexo24.Catalogo13.Models;
using Britevex.Analiza.Prx.Domain.Transformers;

namespace Britevex.Analiza.App.Application.Validations;

public class Anexo24Validation : IAnexo24Validation
{
    public ValidationResult<string> ExecuteValidations(DtoMetadataFile metafile, List<DtoCompany> companies)
    {
        ValidationResult<string> result = new();

        // If the content contains both markers, the Balanza branch wins because it is tested
        // first.
        if (metafile.FileContent.Contains("BCE:Balanza"))
        {
            result = ExecuteBalanzaValidations(metafile.FileContent, companies);
        }
        else if(metafile.FileContent.Contains("catalogocuentas:Catalogo"))
        {
            result = ExecuteCatalogoValidations(metafile.FileContent, companies);
        }
        else
        {
            result.Message = ValidationConstants.ANEXO24_NOT_VALID;
        }

        return result;
    }

    private ValidationResult<string> ExecuteBalanzaValidations(string xmlContent, List<DtoCompany> companies)
    {
        ValidationResult<string> result = new();

        try
        {
            var xmlJsonConvert = JsonTransformer.XmlToJSON(xmlContent);

            Balanza balanza = new(xmlJsonConvert);

            // RFC matching uses string equality, so it is case-sensitive and an empty companies
            // list always fails here.
            if (!companies.Any(c => c.Rfc == balanza.Rfc))
            {
                result.Message = ValidationConstants.ANEXO24_BALANZA_RFC_IS_NOT_IN_COMPANIES;
                return result;
            }

            result.Result = balanza.Rfc;
        }
        catch (Exception)
        {
            result.Message = ValidationConstants.ANEXO24_BALANZA_INVALID_FILE;
            return result;
        }

        return result;
    }

    private ValidationResult<string> ExecuteCatalogoValidations(string xmlContent, List<DtoCompany> companies)
    {

        ValidationResult<string> result = new();

        try
        {
            var xmlJsonConvert = JsonTransformer.XmlToJSON(xmlContent);

            Catalogo catalogo = new(xmlJsonConvert);

            // Same exact-match rule as the Balanza branch, applied to the catalogue's RFC.
            if (!companies.Any(c => c.Rfc == catalogo.Rfc))
            {
                result.Message = ValidationConstants.ANEXO24_CATALOGO_RFC_IS_NOT_IN_COMPANIES;
                return result;
            }

            result.Result = catalogo.Rfc;
        }
        catch (Exception)
        {
            result.Message = ValidationConstants.ANEXO24_CATALOGO_INVALID_FILE;
            return result;
        }

        return result;
    }
}
