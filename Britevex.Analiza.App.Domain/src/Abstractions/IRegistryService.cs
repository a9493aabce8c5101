/*
 * Contract that reads a value by key path and name, and gets the base-directory path.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IRegistryService
    {
        string GetValue(string keyPath, string keyName);
        string GetDirectorioBasePath();
    }
}
