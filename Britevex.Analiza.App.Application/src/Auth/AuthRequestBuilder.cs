/*
 * Builds the OAuth authorization address and the form bodies for the code exchange and token
 * renewal from an IAuthConfig. UsaPkce picks the mode from the client secret. In PKCE mode the
 * caller passes one LoginChallenge: its challenge, state and nonce go into the address, and its
 * verifier must go into the code exchange of the same attempt. Without a challenge, the exchange
 * and the renewal send the client secret instead.
 */
using System.Collections.Generic;
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Application.Auth;

/// <summary>
/// Construye las solicitudes de autenticación contra el proveedor de identidad.
/// </summary>
public static class AuthRequestBuilder
{
    /// <summary>
    /// Indica si el cliente operará con PKCE. El secreto vacío se toma como la
    /// señal para emplearlo.
    /// </summary>
    /// <param name="config">Configuración de autenticación vigente.</param>
    /// <returns>
    /// <c>true</c> cuando no hay secreto configurado.
    /// </returns>
    public static bool UsaPkce(IAuthConfig config)
    {
        // A secret made only of spaces counts as absent, so "   " gives true and selects PKCE.
        return string.IsNullOrWhiteSpace(config.ClientSecret);
    }

    /// <summary>
    /// Construye la dirección de autorización con o sin desafío.
    /// </summary>
    /// <param name="config">Configuración de autenticación vigente.</param>
    /// <param name="desafio">
    /// Desafío del intento actual; <c>null</c> cuando no se emplea PKCE.
    /// </param>
    /// <returns>La dirección de autorización lista para abrir.</returns>
    public static string BuildAuthorizeUri(IAuthConfig config, LoginChallenge? desafio)
    {
        // The endpoint is joined with '&', so it must already carry a query part. The values are
        // inserted exactly as configured.
        var uri = $"{config.AuthoritySignUpSignInEnpoint}&response_type=code" +
            $"&client_id={config.ClientId}" +
            $"&redirect_uri={config.RedirectUrl}" +
            $"&scope=openid%20offline_access&prompt=login";

        // Without a challenge the address has no state or nonce, so the caller has nothing to
        // compare on the redirect.
        if (desafio is null)
        {
            return uri;
        }

        // The method is always S256. The challenge, state and nonce come from one object, so each
        // new attempt needs a new LoginChallenge.
        return uri + "&code_challenge=" + desafio.Pkce.CodeChallenge +
            "&code_challenge_method=S256&state=" + desafio.State +
            "&nonce=" + desafio.Nonce;
    }

    /// <summary>
    /// Construye el cuerpo del canje del código. Sin desafío el canje se ancla
    /// por el secreto; con desafío, por la pieza verificadora PKCE.
    /// </summary>
    /// <param name="config">Configuración de autenticación vigente.</param>
    /// <param name="userCode">Código de autorización recibido.</param>
    /// <param name="desafio">
    /// Desafío del intento actual; <c>null</c> indica que el canje se ancla
    /// por el secreto.
    /// </param>
    /// <returns>Los campos del cuerpo del canje.</returns>
    public static IReadOnlyList<KeyValuePair<string, string>> BuildCodeExchange(
        IAuthConfig config, string userCode, LoginChallenge? desafio)
    {
        // The fourth field depends on whether a challenge was passed, not on UsaPkce. A null
        // challenge with an empty secret still sends an empty client_secret.
        var campos = new List<KeyValuePair<string, string>>
        {
            new("client_id", config.ClientId),
            new("grant_type", "authorization_code"),
            new("code", userCode),
            desafio is null
                ? new KeyValuePair<string, string>("client_secret", config.ClientSecret)
                : new KeyValuePair<string, string>("code_verifier", desafio.Pkce.CodeVerifier)
        };

        return campos;
    }

    /// <summary>
    /// Construye el cuerpo de la renovación del acceso. El secreto se agrega
    /// solo cuando el cliente no opera con PKCE.
    /// </summary>
    /// <param name="config">Configuración de autenticación vigente.</param>
    /// <param name="refreshToken">Token de actualización a renovar.</param>
    /// <returns>Los campos del cuerpo de la renovación.</returns>
    public static IReadOnlyList<KeyValuePair<string, string>> BuildRefresh(
        IAuthConfig config, string refreshToken)
    {
        var campos = new List<KeyValuePair<string, string>>
        {
            new("client_id", config.ClientId),
            new("grant_type", "refresh_token"),
            new("refresh_token", refreshToken)
        };

        // Here the mode comes from the configuration, because a renewal has no challenge. With a
        // blank secret the body has three fields, and with a secret it has four.
        if (!UsaPkce(config))
        {
            campos.Add(new KeyValuePair<string, string>("client_secret", config.ClientSecret));
        }

        return campos;
    }
}
