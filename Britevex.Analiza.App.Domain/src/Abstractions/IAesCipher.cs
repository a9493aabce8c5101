namespace Britevex.Analiza.App.Domain.Abstractions
{
    /// <summary>
    /// Interface that serves to encrypt and decrypt any value before save on settings or datbase
    /// </summary>
    public interface IAesCipher
    {
        /// <summary>
        /// func to encrypt any value
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>value  encoded with aes cypher</returns>
        string Encrypt(string value);
        /// <summary>
        /// func to decrypt any value
        /// </summary>
        /// <param name="value">value encrypted with aes</param>
        /// <returns>decrypted value</returns>
        string Decrypt(string value);
    }
}
