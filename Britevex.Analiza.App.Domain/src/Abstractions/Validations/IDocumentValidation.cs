using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions.Validations
{
    /// <summary>
    /// Common checks of a file; Result holds (content, document type).
    /// </summary>
    public interface IDocumentValidation
    {
        ValidationResult<Tuple<string, string>> ExecuteValidations(DtoMetadataFile metafile);
    }
}
