/*
 * Contract for a pair of string encrypt and decrypt methods.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IEncryptionService
    {
        string Encrypt(string value);
        string Decrypt(string value);
    }
}
