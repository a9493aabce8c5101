/*
 * Generic contract that returns a session object of type T.
 */
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface IAddSecurityService<T> where T : class
{
    Task<T> GetOnlySessionAsync();
}
