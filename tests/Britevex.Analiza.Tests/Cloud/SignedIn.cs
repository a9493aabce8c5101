using Britevex.Analiza.App.Application.Auth;
using Britevex.Analiza.App.Domain.Auth;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Cloud;

/// <summary>The program's LoginUser as its sign-in leaves it: the identity read from the token and the chosen company.</summary>
public static class SignedIn
{
    public static LoginUser As(IServiceProvider services, string? rfc = null)
    {
        var user = services.GetRequiredService<LoginUser>();
        user.IdentidadBritevex = new IdentityBritevex
        {
            IdToken = "id-token-de-prueba",
            Claims = [new IdentityBritevexClaim { Key = "extension_LicenseID", Value = Cfdis.License }]
        };
        if (rfc != null)
            user.SelectedCompany = new DtoCompany { Rfc = rfc, LicenseId = Cfdis.License };
        return user;
    }
}
