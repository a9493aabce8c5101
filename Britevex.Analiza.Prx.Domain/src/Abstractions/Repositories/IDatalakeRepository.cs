/*
 * Contract for asynchronously executing insert queries passed together as a single string.
 */
namespace Britevex.Analiza.Prx.Domain.Abstractions.Repositories;
public interface IDatalakeRepository
{
    Task ExecuteInsertsAsync(string queries);
}
