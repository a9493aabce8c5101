/*
 * Adds nothing to ISATDocumentValidation; gives the CFDI checks their own type.
 */
namespace Britevex.Analiza.App.Domain.Abstractions.Validations
{
    public interface ICFDIValidation : ISATDocumentValidation
    {
    }
}
