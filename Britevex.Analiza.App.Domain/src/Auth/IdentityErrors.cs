/*
 * Error body from the identity provider, mapped by Newtonsoft.Json onto public fields.
 */
using Newtonsoft.Json;

namespace Britevex.Analiza.App.Domain.Auth
{
    public class IdentityErrors
    {
        [JsonProperty("error")]
        public string? Error;

        [JsonProperty("error_description")]
        public string? ErrorDescription;
    }
}
