// Stands in for the identity provider (OAuth 2.0 code flow, PKCE S256 or client secret). It signs in the one
// test user of identity.json at once (no login page):
// {"clientId","clientSecret","signingKey","idTokenLifetime":s,"refreshTokenLifetime":s,"user":{claim: value}}.
//   GET /identity/authorize?p=signin&response_type=code&client_id=..&redirect_uri=..[&code_challenge=..
//     &code_challenge_method=S256&state=..&nonce=..] -> 302 {redirect_uri}?code=..[&state=..]
//   POST /identity/token (form) grant_type=authorization_code, client_id, code, code_verifier or client_secret;
//     or grant_type=refresh_token, client_id, refresh_token[, client_secret] -> {id_token, token_type, not_before,
//     id_token_expires_in, profile_info, scope, refresh_token, refresh_token_expires_in}; errors: 400 {error, error_description}
//   GET /identity/logout[?id_token_hint=..][&post_logout_redirect_uri=..] -> that sign-in's refresh tokens stop working.
// id_token and refresh_token are HS256 JWTs signed with signingKey; the id_token carries iss, aud, sub, iat, nbf,
// exp, sid, nonce and the user's claims.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Britevex.Analiza.StandInServer;

/// <summary>
/// MapIdentity loads identity.json into shared state, and every handler reads it, so that call must
/// come first. Authorize stores a single-use Grant under a random code for five minutes. Token
/// removes that Grant, checks it against the PKCE verifier or the client secret, and calls Tokens,
/// which starts a new sid for each sign-in. Refresh tokens carry that sid, and the refresh grant
/// refuses any sid that Logout has put in EndedSessions. Tokens are read back only through ReadJwt,
/// which accepts a token only when its HMAC matches.
/// </summary>
public static class Identity
{
    record Config(string ClientId, string ClientSecret, string SigningKey, int IdTokenLifetime, int RefreshTokenLifetime, JsonObject User);
    record Grant(string ClientId, string CodeChallenge, string Nonce, DateTime Expires);

    static Config _config;
    static readonly ConcurrentDictionary<string, Grant> Codes = new();
    static readonly ConcurrentDictionary<string, DateTime> EndedSessions = new();

    public static WebApplication MapIdentity(this WebApplication app)
    {
        _config = JsonSerializer.Deserialize<Config>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "identity.json")),
            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        app.MapGet("/identity/authorize", Authorize);
        app.MapPost("/identity/token", Token);
        app.MapGet("/identity/logout", Logout);
        return app;
    }

    static IResult Authorize(HttpRequest request)
    {
        var query = request.Query;
        string redirectUri = query["redirect_uri"], challenge = query["code_challenge"];
        // In this stub, errors here answer 400 JSON; the OAuth 2.0 code flow instead sends an
        // error for a known client with a valid redirect_uri back to that redirect_uri as error
        // and error_description query parameters.
        if (query["response_type"] != "code")
            return Error("unsupported_response_type", "Solo se admite response_type=code");
        if (query["client_id"] != _config.ClientId)
            return Error("unauthorized_client", "client_id desconocido");
        if (!Uri.TryCreate(redirectUri, UriKind.Absolute, out var redirect))
            return Error("invalid_request", "redirect_uri no válido");
        if (challenge != null && query["code_challenge_method"] != "S256")
            return Error("invalid_request", "Solo se admite code_challenge_method=S256");

        var code = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
        Codes[code] = new Grant(_config.ClientId, challenge, query["nonce"], DateTime.UtcNow.AddMinutes(5));
        var location = redirectUri + (redirect.Query.Length > 0 ? "&" : "?") + "code=" + code;
        if (query.ContainsKey("state"))
            location += "&state=" + Uri.EscapeDataString(query["state"]);
        return Results.Redirect(location);
    }

    static async Task<IResult> Token(HttpRequest request)
    {
        if (!request.HasFormContentType)
            return Error("invalid_request", "Se espera un formulario");
        var form = await request.ReadFormAsync();
        string clientId = form["client_id"], secret = form["client_secret"];
        if (clientId != _config.ClientId)
            return Error("invalid_client", "client_id desconocido");
        if (!string.IsNullOrEmpty(secret) && secret != _config.ClientSecret)
            return Error("invalid_client", "client_secret no válido");

        switch (form["grant_type"].ToString())
        {
            case "authorization_code":
                if (!Codes.TryRemove(form["code"].ToString(), out var grant) || grant.Expires < DateTime.UtcNow || grant.ClientId != clientId)
                    return Error("invalid_grant", "El código no es válido o ya expiró");
                if (grant.CodeChallenge == null && string.IsNullOrEmpty(secret))
                    return Error("invalid_client", "Falta client_secret");
                if (grant.CodeChallenge != null && grant.CodeChallenge !=
                    Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))))
                    return Error("invalid_grant", "code_verifier no corresponde al code_challenge");
                return Tokens(request, Guid.NewGuid().ToString(), grant.Nonce);
            case "refresh_token":
                var refresh = ReadJwt(form["refresh_token"]);
                var sid = refresh?["sid"]?.ToString();
                if (refresh?["typ"]?.ToString() != "refresh" || refresh["aud"]?.ToString() != clientId || sid == null
                    || refresh["exp"]?.GetValue<long>() < DateTimeOffset.UtcNow.ToUnixTimeSeconds() || EndedSessions.ContainsKey(sid))
                    return Error("invalid_grant", "El refresh_token no es válido o ya expiró");
                return Tokens(request, sid, null);
            default:
                return Error("unsupported_grant_type", $"grant_type no soportado: {form["grant_type"]}");
        }
    }

    static IResult Tokens(HttpRequest request, string sid, string nonce)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var user = _config.User;
        var sub = user["extension_BriteVexID"]?.ToString();
        var idToken = new JsonObject
        {
            ["iss"] = $"{request.Scheme}://{request.Host}/identity/", ["aud"] = _config.ClientId, ["sub"] = sub,
            ["iat"] = now, ["nbf"] = now, ["exp"] = now + _config.IdTokenLifetime, ["sid"] = sid
        };
        if (nonce != null)
            idToken["nonce"] = nonce;
        foreach (var (claim, value) in user)
            idToken[claim] = value?.DeepClone();
        var refreshToken = new JsonObject
        {
            ["typ"] = "refresh", ["aud"] = _config.ClientId, ["sub"] = sub, ["sid"] = sid,
            ["iat"] = now, ["exp"] = now + _config.RefreshTokenLifetime, ["jti"] = Guid.NewGuid().ToString()
        };
        var name = string.Join(" ", new[] { "given_name", "family_name", "extension_family_second_name" }
            .Select(c => user[c]?.ToString()).Where(n => !string.IsNullOrEmpty(n)));
        var profile = JsonSerializer.SerializeToUtf8Bytes(new { sub, name, email = user["email"]?.ToString() });

        return Results.Json(new
        {
            id_token = Jwt(idToken),
            token_type = "Bearer",
            not_before = (int)now,
            id_token_expires_in = _config.IdTokenLifetime,
            profile_info = Base64Url.EncodeToString(profile),
            scope = "openid offline_access",
            refresh_token = Jwt(refreshToken),
            refresh_token_expires_in = _config.RefreshTokenLifetime
        });
    }

    static IResult Logout(string id_token_hint, string post_logout_redirect_uri)
    {
        var sid = ReadJwt(id_token_hint)?["sid"]?.ToString();
        if (sid != null)
            EndedSessions[sid] = DateTime.UtcNow;
        return post_logout_redirect_uri != null
            ? Results.Redirect(post_logout_redirect_uri)
            : Results.Text("Sesión cerrada", "text/plain; charset=utf-8");
    }

    static IResult Error(string error, string description) =>
        Results.Json(new { error, error_description = description }, statusCode: 400);

    static string Jwt(JsonObject payload)
    {
        var unsigned = Base64Url.EncodeToString("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"u8) + "." +
            Base64Url.EncodeToString(Encoding.UTF8.GetBytes(payload.ToJsonString()));
        return unsigned + "." + Sign(unsigned);
    }

    static string Sign(string unsigned) =>
        Base64Url.EncodeToString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(_config.SigningKey), Encoding.ASCII.GetBytes(unsigned)));

    // The payload of a token this stand-in signed, or null.
    static JsonObject ReadJwt(string token)
    {
        var parts = (token ?? "").Split('.');
        if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
            return null;
        return JsonNode.Parse(Base64Url.DecodeFromChars(parts[1])) as JsonObject;
    }
}
