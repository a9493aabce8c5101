namespace Britevex.Analiza.App.Domain.Abstractions
{
    /// <summary>
    /// Interface for authentication configuration.
    /// </summary>
    public interface IAuthConfig
    {
        /// <summary>
        /// Client ID.
        /// </summary>
        string ClientId { get; set; }
        /// <summary>
        /// Client Secret.
        /// </summary>
        string ClientSecret { get; set; }
        /// <summary>
        /// Authority sign up and sign in endpoint.
        /// </summary>
        string AuthoritySignUpSignInEnpoint { get; set; }
        /// <summary>
        /// Endpoint to get the token.
        /// </summary>
        string GetTokenEnpoint { get; set; }
        /// <summary>
        /// Redirect URL.
        /// </summary>
        string RedirectUrl { get; set; }
        /// <summary>
        /// Endpoint for recovery password.
        /// RecoveryPasswordEndpoint by case url unecryp
        /// </summary>
        string RecoveryPasswordEndpoint { get; set; }
        /// <summary>
        /// Endpoint service to expire session in B2C.
        /// </summary>
        string EndSessionEndpoint { get; set; }
    }
}
