/*
 * The signed-in user. GetUserCode opens the authorization address in the system's browser and waits
 * on the local HttpServer for the redirect with code and state; GetIdentity exchanges the code at the
 * token endpoint, reads the identity and its id_token claims and saves the session. The stored session
 * (SesionService) counts while it has not expired. Sessions are reached through a new DI scope per call
 * because this object lives as long as the program.
 */
using System.Buffers.Text;
using System.Diagnostics;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Auth;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.App.Application.Auth;

public class LoginUser : ILoginUser
{
    private const int TIMEOUT_SECONDS = 300;
    private readonly IAuthConfig _authConfig;
    private readonly IHttpServer _httpServer;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IServiceScopeFactory _scopeFactory;
    private readonly ILogger<LoginUser> _logger;
    private LoginChallenge? _desafio;

    public LoginUser(IAuthConfig authConfig, IHttpServer httpServer, IHttpClientFactory httpClientFactory,
        IServiceScopeFactory scopeFactory, ILogger<LoginUser> logger)
    {
        _authConfig = authConfig;
        _httpServer = httpServer;
        _httpClientFactory = httpClientFactory;
        _scopeFactory = scopeFactory;
        _logger = logger;
    }

    public IdentityBritevex? IdentidadBritevex { get; set; }
    public string UserCode { get; private set; } = string.Empty;
    public List<DtoCompany> Companies { get; set; } = new();
    public DtoCompany? SelectedCompany { get; set; }

    /// <summary>
    /// Opens the address with the system's default handler, as the program does for its other links.
    /// </summary>
    public Action<string> OpenBrowser { get; set; } = uri =>
        Process.Start(new ProcessStartInfo { FileName = uri, UseShellExecute = true });

    public bool GetUserCode()
    {
        try
        {
            _desafio = AuthRequestBuilder.UsaPkce(_authConfig) ? new LoginChallenge() : null;
            OpenBrowser(AuthRequestBuilder.BuildAuthorizeUri(_authConfig, _desafio));

            var respuesta = _httpServer.HttpListenerRequest(_authConfig.RedirectUrl, new[] { "code", "state" }, TIMEOUT_SECONDS);
            if (string.IsNullOrEmpty(respuesta["code"]) || (_desafio != null && respuesta["state"] != _desafio.State))
            {
                _httpServer.SetHtmlResponse(_httpServer.MensajeWeb("No se pudo iniciar sesión, debe solicitar un nuevo inicio desde la aplicación BriteVex Analiza."));
                return false;
            }

            UserCode = respuesta["code"];
            _httpServer.SetHtmlResponse(_httpServer.MensajeWeb("Inicio de sesión correcto, ya puede cerrar esta ventana y volver a BriteVex Analiza."));
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al obtener el código de inicio de sesión");
            return false;
        }
    }

    public async Task<bool> GetIdentity(string userCode)
    {
        try
        {
            IdentidadBritevex = await RequestTokenAsync(AuthRequestBuilder.BuildCodeExchange(_authConfig, userCode, _desafio));
            using var scope = _scopeFactory.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<ISessionService>().SaveSessionAsync(IdentidadBritevex);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al obtener la identidad del usuario");
            return false;
        }
    }

    public async Task<bool> HasSessionActive()
    {
        using var scope = _scopeFactory.CreateScope();
        var identidad = await scope.ServiceProvider.GetRequiredService<ISessionService>().GetSessionAsync();
        if (identidad == null)
            return false;

        IdentidadBritevex = identidad;
        return true;
    }

    public async Task<bool> Logout()
    {
        try
        {
            await _httpClientFactory.CreateClient().GetAsync($"{_authConfig.EndSessionEndpoint}&id_token_hint={IdentidadBritevex?.IdToken}");
            using var scope = _scopeFactory.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<ISessionService>().LogoutSessionAsync(IdentidadBritevex?.Email);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al cerrar la sesión");
            return false;
        }
    }

    /// <summary>
    /// Posts the form to the token endpoint and reads the identity with the claims of its id_token; an
    /// answer with error / error_description throws.
    /// </summary>
    internal async Task<IdentityBritevex> RequestTokenAsync(IEnumerable<KeyValuePair<string, string>> campos)
    {
        using var respuesta = await _httpClientFactory.CreateClient().PostAsync(_authConfig.GetTokenEnpoint, new FormUrlEncodedContent(campos));
        var json = await respuesta.Content.ReadAsStringAsync();
        var errores = JsonConvert.DeserializeObject<IdentityErrors>(json);
        if (!respuesta.IsSuccessStatusCode || errores?.Error != null)
            throw new InvalidOperationException($"{errores?.Error}: {errores?.ErrorDescription}");

        var identidad = JsonConvert.DeserializeObject<IdentityBritevex>(json);
        var carga = JObject.Parse(System.Text.Encoding.UTF8.GetString(Base64Url.DecodeFromChars(identidad.IdToken.Split('.')[1])));
        identidad.Claims = carga.Properties().Select(p => new IdentityBritevexClaim { Key = p.Name, Value = p.Value.ToString() }).ToList();
        return identidad;
    }
}
