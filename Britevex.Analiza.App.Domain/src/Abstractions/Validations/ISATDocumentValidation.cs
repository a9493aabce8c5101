using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions.Validations
{
    /// <summary>
    /// Checks of a SAT document against the user's companies; Result holds the company RFC.
    /// </summary>
    public interface ISATDocumentValidation
    {
        ValidationResult<string> ExecuteValidations(DtoMetadataFile metafile, List<DtoCompany> companies);
    }
}
