/*
 * A single key/value claim pair that IdentityBritevex uses to derive its identity fields.
 */
namespace Britevex.Analiza.App.Domain.Auth
{
    public class IdentityBritevexClaim
    {
        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Clone the object.
        /// </summary>
        /// <returns></returns>
        public IdentityBritevexClaim Clone()
        {
            // Returns a new instance with the same key and value.
            return new IdentityBritevexClaim
            {
                Key = this.Key,
                Value = this.Value
            };
        }
    }
}
