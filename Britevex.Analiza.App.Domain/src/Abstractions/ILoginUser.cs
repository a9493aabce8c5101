/*
 * The signed-in user: the interactive sign-in (GetUserCode, then GetIdentity with the code it got),
 * the stored session, sign-out, and the companies the user works with.
 */
using Britevex.Analiza.App.Domain.Auth;
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ILoginUser
    {
        IdentityBritevex? IdentidadBritevex { get; }
        string UserCode { get; }
        List<DtoCompany> Companies { get; set; }
        DtoCompany? SelectedCompany { get; set; }

        bool GetUserCode();
        Task<bool> GetIdentity(string userCode);
        Task<bool> HasSessionActive();
        Task<bool> Logout();
    }
}
