/*
 * Passes Encrypt and Decrypt straight to the injected AES cipher; the static
 * SetEncryptionVariables separately writes the environment variables AI and AII.
 */
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Application.Security;

public class EncryptionService : IEncryptionService
{
    private IAesCipher _cipher;

    public EncryptionService(IAesCipher cipher)
    {
        this._cipher = cipher;
    }

    public string Encrypt(string value)
    {
        return _cipher.Encrypt(value);
    }

    public string Decrypt(string value)
    {
        return _cipher.Decrypt(value);
    }

    /// <summary>
    /// Sets the variables for the current process only, overwriting any earlier values.
    /// </summary>
    public static void SetEncryptionVariables()
    {
        Environment.SetEnvironmentVariable(
            "AI",
            "<AES_KEY_PLACEHOLDER>"
        );
        Environment.SetEnvironmentVariable("AII", "<AES_IV_PLACEHOLDER>");
    }
}
