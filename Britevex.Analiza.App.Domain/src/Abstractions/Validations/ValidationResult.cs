/*
 * Outcome of a validation: a non-empty Message means it failed; Result carries what it found.
 */
namespace Britevex.Analiza.App.Domain.Abstractions.Validations
{
    public class ValidationResult<T>
    {
        public string Message { get; set; }
        public T Result { get; set; }
        public bool IsValid => string.IsNullOrEmpty(Message);
    }
}
