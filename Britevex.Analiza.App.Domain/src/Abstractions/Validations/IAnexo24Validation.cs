/*
 * Adds nothing to ISATDocumentValidation; gives the Anexo 24 checks their own type.
 */
namespace Britevex.Analiza.App.Domain.Abstractions.Validations
{
    public interface IAnexo24Validation : ISATDocumentValidation
    {
    }
}
