/*
 * One sign-in attempt's random values: the state and nonce sent in the authorization address and the
 * PKCE pair (S256), whose verifier goes into the code exchange of the same attempt.
 */
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;

namespace Britevex.Analiza.App.Application.Auth;

public class LoginChallenge
{
    public string State { get; } = Aleatorio();
    public string Nonce { get; } = Aleatorio();
    public PkceCodes Pkce { get; } = new();

    public class PkceCodes
    {
        public string CodeVerifier { get; } = Aleatorio();

        public string CodeChallenge => Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(CodeVerifier)));
    }

    // 32 bytes in base64url: 43 characters, valid in a query string and as a PKCE verifier.
    private static string Aleatorio() => Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
}
