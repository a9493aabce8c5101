/*
 * IAuthConfig read from AuthConfig:{AnalizaEnvironment}:{name}, over AuthConfigDefaults. A value that
 * still carries the CipherAnaliza: prefix is not decoded here and counts as missing (empty).
 */
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Microsoft.Extensions.Configuration;

namespace Britevex.Analiza.App.Application.Auth;

public class AuthConfig : IAuthConfig
{
    private const string CIFRADO = "CipherAnaliza:";

    public AuthConfig(IConfiguration configuration, IReadOnlyDictionary<string, string> defaults)
    {
        // When AnalizaEnvironment is missing, the key is still built, with an empty middle part:
        // "{AUTH_CONFIG_NAME}::{name}".
        var seccion = $"{Constants.AUTH_CONFIG_NAME}:{configuration["AnalizaEnvironment"]}:";
        string Leer(string nombre)
        {
            // Configuration wins over defaults. The defaults dictionary is keyed by the same full
            // path, not the bare name, and a key found in neither yields an empty string.
            var valor = configuration[seccion + nombre] ?? defaults.GetValueOrDefault(seccion + nombre) ?? string.Empty;
            // A configuration value that still carries the prefix does not fall back to the
            // default; it becomes empty.
            return valor.StartsWith(CIFRADO) ? string.Empty : valor;
        }

        // Each property is read once here, so later configuration changes are not seen, though the
        // setters allow overwriting.
        ClientId = Leer(Constants.CLIENT_ID_NAME);
        ClientSecret = Leer(Constants.CLIENT_SECRET_NAME);
        AuthoritySignUpSignInEnpoint = Leer(Constants.AUTHORITY_SIGN_UP_SIGN_IN_ENDPOINT_NAME);
        GetTokenEnpoint = Leer(Constants.GET_TOKEN_ENDPOINT_NAME);
        RedirectUrl = Leer(Constants.REDIRECT_URL_NAME);
        RecoveryPasswordEndpoint = Leer(Constants.RECOVERY_PASSWORD_ENDPOINT_NAME);
        EndSessionEndpoint = Leer(Constants.END_SESSION_ENDPOINT_NAME);
    }

    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string AuthoritySignUpSignInEnpoint { get; set; }
    public string GetTokenEnpoint { get; set; }
    public string RedirectUrl { get; set; }
    public string RecoveryPasswordEndpoint { get; set; }
    public string EndSessionEndpoint { get; set; }
}
