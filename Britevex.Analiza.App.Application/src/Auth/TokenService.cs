/*
 * Renews the signed-in user's tokens with the refresh token (AuthRequestBuilder.BuildRefresh), keeps
 * the new identity on LoginUser and saves it as the session. EnqueueRefreshOperation runs the renewal
 * as a Hangfire background job.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Hangfire;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Auth;

public class TokenService : ITokenService
{
    private readonly LoginUser _loginUser;
    private readonly IAuthConfig _authConfig;
    private readonly ISessionService _sessionService;
    private readonly ILogger<TokenService> _logger;

    public TokenService(LoginUser loginUser, IAuthConfig authConfig, ISessionService sessionService, ILogger<TokenService> logger)
    {
        _loginUser = loginUser;
        _authConfig = authConfig;
        _sessionService = sessionService;
        _logger = logger;
    }

    public async Task RefreshTokenAsync()
    {
        var identidad = _loginUser.IdentidadBritevex
            ?? throw new InvalidOperationException("No hay una sesión iniciada para renovar el token");

        var renovada = await _loginUser.RequestTokenAsync(AuthRequestBuilder.BuildRefresh(_authConfig, identidad.RefreshToken));
        _loginUser.IdentidadBritevex = renovada;
        await _sessionService.SaveSessionAsync(renovada);
        _logger.LogInformation("Token renovado para {Email}, vence {Expiration}", renovada.Email, renovada.Expiration);
    }

    public void EnqueueRefreshOperation()
    {
        BackgroundJob.Enqueue<ITokenService>(servicio => servicio.RefreshTokenAsync());
    }
}
