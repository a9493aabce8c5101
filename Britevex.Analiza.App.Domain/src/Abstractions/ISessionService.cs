/*
 * Contract to load, save and sign out the stored IdentityBritevex session; loading can return
 * null.
 */
using Britevex.Analiza.App.Domain.Auth;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ISessionService
    {
        Task<IdentityBritevex?> GetSessionAsync();
        Task<bool> LogoutSessionAsync(string email);
        Task<bool> SaveSessionAsync(IdentityBritevex identityBritevex);
    }
}
