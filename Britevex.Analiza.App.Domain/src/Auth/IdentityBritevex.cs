/*
 * Models a token response from the identity provider, read with Newtonsoft.Json through the
 * JsonProperty names. Assigning Claims triggers CalculateClaims, which fills the derived members
 * such as Audience, Email, the expiry dates, IdentityId, LicenseId and Name from the claim list,
 * so those members stay empty until Claims is set. Clone copies the raw token fields and
 * deep-copies the claims, which recomputes the derived members in the copy.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Britevex.Analiza.App.Domain.Auth
{
    public class IdentityBritevex
    {
        #region Tokens Params.

        /// <summary>
        /// IdToken.
        /// </summary>
        [JsonProperty("id_token")]
        public string IdToken { get; set; }

        /// <summary>
        /// Token type.
        /// </summary>  
        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Raw not_before value from the token response. NotBeforeDate is derived from the nbf
        /// claim instead, not from this field.
        /// </summary>
        [JsonProperty("not_before")]
        public int NotBefore { get; set; }

        /// <summary>
        /// Lifetime of the id token, kept exactly as received in id_token_expires_in.
        /// </summary>
        [JsonProperty("id_token_expires_in")]
        public int IdTokenExpiresIn { get; set; }

        /// <summary>
        /// Profile Info.
        /// </summary>
        [JsonProperty("profile_info")]
        public string ProfileInfo { get; set; }

        /// <summary>
        /// Scope info.
        /// </summary>
        [JsonProperty("scope")]
        public string Scope { get; set; }

        /// <summary>
        /// Refresh token.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("refresh_token_expires_in")]
        public int RefreshTokenExpiresIn { get; set; }

        /// <summary>
        /// List of Claims
        /// </summary>
        public List<IdentityBritevexClaim> Claims
        {
            get
            {
                return _claims;
            }
            // Every assignment re-derives the claim-based members, so replacing the list keeps
            // them consistent. Changing the list in place does not re-derive them.
            set
            {
                _claims = value;
                CalculateClaims();
            }
        }
        #endregion

        #region Claims.

        /// <summary>
        /// List of claims.
        /// </summary>
        [IgnoreDataMember]
        private List<IdentityBritevexClaim> _claims;

        /// <summary>
        /// audience that is used.
        /// </summary>
        [IgnoreDataMember]
        public string Audience { get; private set; }

        /// <summary>
        /// Issuer that is used.
        /// </summary>
        [IgnoreDataMember]
        public string Issuer { get; private set; }

        /// <summary>
        /// Email.
        /// </summary>
        [IgnoreDataMember]
        public string Email { get; set; }

        /// <summary>
        /// Expiration Token
        /// </summary>
        [IgnoreDataMember]
        public DateTime? Expiration { get; set; }

        /// <summary>
        /// Begining of the token.
        /// </summary>
        [IgnoreDataMember]
        public DateTime? NotBeforeDate { get; private set; }

        /// <summary>
        /// Tenant ID.
        /// </summary>
        [IgnoreDataMember]
        public Guid? TenantId { get; private set; }

        /// <summary>
        /// Identity ID.
        /// </summary>
        [IgnoreDataMember]
        public Guid? IdentityId { get; private set; }

        /// <summary>
        /// License ID.
        /// </summary>
        [IgnoreDataMember]
        public string LicenseId { get; private set; }

        /// <summary>
        /// User name.
        /// </summary>
        [IgnoreDataMember]
        public string Name { get; private set; }

        #endregion

        #region Functions

        /// <summary>
        /// Calculates all form the data given.
        /// </summary>
        private void CalculateClaims()
        {
            // A null list leaves the previously derived values untouched.
            if (Claims == null)
            {
                return;
            }
            // Missing claims become empty strings rather than null for these text members.
            Audience = Claims.FirstOrDefault(c => c.Key == "aud")?.Value ?? string.Empty;
            Issuer = Claims.FirstOrDefault(c => c.Key == "iss")?.Value ?? string.Empty;
            Email = Claims.FirstOrDefault(c => c.Key == "email")?.Value ?? string.Empty;

            // nbf and exp are Unix seconds, so both are offset from the UTC epoch.
            DateTime unixEpochStart = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // An absent or non-numeric nbf counts as 0, which maps to the epoch itself.
            var notBefore = long.TryParse(Claims.FirstOrDefault(c => c.Key == "nbf")?.Value, out var parsedNotBefore) ? parsedNotBefore : 0;
            NotBeforeDate = unixEpochStart.AddSeconds(notBefore).ToLocalTime();
            var exp = long.TryParse(Claims.FirstOrDefault(c => c.Key == "exp")?.Value, out var parsedExp) ? parsedExp : 0;
            // Expiration adds the gap between nbf and exp to NotBeforeDate, so it is already in
            // local time. Example: nbf 1000 and exp 4600 give NotBeforeDate plus 3600 seconds, one
            // hour later.
            Expiration = NotBeforeDate.Value.AddSeconds(exp - notBefore);
            // TenantId and IdentityId stay null when their claim is missing or does not parse.
            TenantId = Guid.TryParse(Claims.FirstOrDefault(c => c.Key == "tid")?.Value, out var tenant) ? tenant : null;
            IdentityId = Guid.TryParse(Claims.FirstOrDefault(c => c.Key == "extension_BriteVexID")?.Value, out var identity) ? identity : null;
            LicenseId = Claims.FirstOrDefault(c => c.Key == "extension_LicenseID")?.Value ?? string.Empty;

            // Name joins given_name, family_name and extension_family_second_name with spaces, in
            // the order they appear in the list, and skips any that are absent.
            var nameParts = Claims.Where(c => c.Key == "given_name" || c.Key == "family_name" || c.Key == "extension_family_second_name");
            Name = string.Join(" ", nameParts.Select(n => n.Value));
        }

        /// <summary>
        /// Clone the object.
        /// </summary>
        /// <returns></returns>
        public IdentityBritevex Clone()
        {
            // Assigning Claims in the initializer runs CalculateClaims on the copy, so derived
            // members are rebuilt rather than copied. Values set directly on the source's Email or
            // Expiration are not carried over.
            return new IdentityBritevex
            {
                IdToken = this.IdToken,
                TokenType = this.TokenType,
                NotBefore = this.NotBefore,
                IdTokenExpiresIn = this.IdTokenExpiresIn,
                ProfileInfo = this.ProfileInfo,
                Scope = this.Scope,
                RefreshToken = this.RefreshToken,
                RefreshTokenExpiresIn = this.RefreshTokenExpiresIn,
                Claims = this.Claims.Select(c => c.Clone()).ToList()
            };
        }
        #endregion
    }
}
