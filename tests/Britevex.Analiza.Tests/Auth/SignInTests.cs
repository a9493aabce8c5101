/*
 * Each test builds its own AppContainerFixture through Programa, which moves the loopback redirect
 * to a free port and, when a secret is given, overrides the client secret for the configured
 * AnalizaEnvironment. Usuario resolves ILoginUser and hands it, as the concrete LoginUser, to
 * PlayBrowser; SesionGuardada reads the stored session through ISessionService in a new scope each
 * time. The main test keeps this order: GetUserCode, GetIdentity with that code, a second provider
 * on the same configuration, refresh, then logout.
 */
using Britevex.Analiza.App.Application.Auth;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Auth;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Auth;

/// <summary>
/// Sign-in, session, refresh and logout against the stand-in identity provider (127.0.0.1:9080), through the
/// container as the App builds it. The loopback listener takes a free port; the test plays the browser.
/// </summary>
public class SignInTests
{
    private static AppContainerFixture Programa(string clientSecret = null)
    {
        var app = new AppContainerFixture();
        app.RedirectToFreePort();
        // Only a non-null secret is written, under a key built from AnalizaEnvironment: an
        // environment X gives AuthConfig:X:ClientSecret.
        if (clientSecret != null)
            app.Configuration[$"AuthConfig:{app.Configuration["AnalizaEnvironment"]}:ClientSecret"] = clientSecret;
        return app;
    }

    private static ILoginUser Usuario(IServiceProvider services)
    {
        var usuario = services.GetRequiredService<ILoginUser>();
        // The cast needs ILoginUser to resolve to LoginUser; any other implementation throws
        // InvalidCastException here.
        AppContainerFixture.PlayBrowser((LoginUser)usuario);
        return usuario;
    }

    private static async Task<IdentityBritevex> SesionGuardada(IServiceProvider services)
    {
        using var scope = services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<ISessionService>().GetSessionAsync();
    }

    [Fact]
    public async Task CodeFlow_SavesSession_FoundOnNextStart_RefreshedAndLoggedOut()
    {
        using var app = Programa();
        var usuario = Usuario(app.Services);

        Assert.True(usuario.GetUserCode());
        Assert.True(await usuario.GetIdentity(usuario.UserCode));
        var identidad = usuario.IdentidadBritevex;
        Assert.Equal("Usuario Prueba Local", identidad.Name);
        Assert.Equal("usuario.prueba@example.com", identidad.Email);
        Assert.Equal("7a1e5b3c-2d4f-4a6b-8c9d-0e1f2a3b4c5d", identidad.LicenseId);
        Assert.Equal(Guid.Parse("3d9f1c2b-8e7a-4b6c-a5d4-1e2f3a4b5c6d"), identidad.IdentityId);
        Assert.Equal(Guid.Parse("0f3b6e2a-5c4d-4e8f-9a1b-7c2d3e4f5a6b"), identidad.TenantId);
        // The session saved during GetIdentity must hold the same ID token as the identity in
        // memory.
        Assert.Equal(identidad.IdToken, (await SesionGuardada(app.Services)).IdToken);

        // Second start of the program on the same database: the session is active.
        using (var segundo = new ServiceCollection().AddLogging().AddBritevexAnaliza(app.Configuration).BuildServiceProvider())
        {
            var otro = segundo.GetRequiredService<ILoginUser>();
            // HasSessionActive must load the saved session and fill IdentidadBritevex from it, as
            // the email check shows.
            Assert.True(await otro.HasSessionActive());
            Assert.Equal(identidad.Email, otro.IdentidadBritevex.Email);
        }

        var tokens = app.Services.GetRequiredService<ITokenService>();
        // Refreshing must replace the ID token both on the signed-in user and in the stored
        // session.
        await tokens.RefreshTokenAsync();
        Assert.NotEqual(identidad.IdToken, usuario.IdentidadBritevex.IdToken);
        Assert.Equal(usuario.IdentidadBritevex.IdToken, (await SesionGuardada(app.Services)).IdToken);

        Assert.True(await usuario.Logout());
        // Logout removes the stored session, so reading it gives null.
        Assert.Null(await SesionGuardada(app.Services));
        // The provider ended that sign-in: its refresh token no longer works.
        await Assert.ThrowsAsync<InvalidOperationException>(tokens.RefreshTokenAsync);
    }

    [Fact]
    public async Task ExpiredSession_IsNotActive()
    {
        using var app = Programa();
        // nbf is two hours back and exp one minute back: at 10000 seconds that gives nbf 2800 and
        // exp 9940, so the session has already expired.
        var ahora = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var vencida = new IdentityBritevex
        {
            IdToken = "vencido",
            Claims = new()
            {
                new() { Key = "email", Value = "vencida@example.com" },
                new() { Key = "nbf", Value = (ahora - 7200).ToString() },
                new() { Key = "exp", Value = (ahora - 60).ToString() }
            }
        };
        using (var scope = app.Services.CreateScope())
            Assert.True(await scope.ServiceProvider.GetRequiredService<ISessionService>().SaveSessionAsync(vencida));

        Assert.False(await app.Services.GetRequiredService<ILoginUser>().HasSessionActive());
    }

    [Fact]
    public async Task TokenError_FailsSignIn()
    {
        // With a client secret (no PKCE) the exchange sends it; the provider answers error / error_description.
        using var app = Programa(clientSecret: "secreto-equivocado");
        var usuario = Usuario(app.Services);

        Assert.True(usuario.GetUserCode());
        // GetUserCode still succeeds, but the code exchange fails, leaving neither an identity nor
        // a stored session.
        Assert.False(await usuario.GetIdentity(usuario.UserCode));
        Assert.Null(usuario.IdentidadBritevex);
        Assert.Null(await SesionGuardada(app.Services));
    }
}
