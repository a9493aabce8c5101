/*
 * Carries the SAAC connection details: whether the config file exists, the SOAP endpoint, a status
 * message, and the user with an encrypted password.
 */
namespace Britevex.Analiza.App.Domain.Config
{
    /// <summary>
    /// Every string member is nullable and starts as null until it is filled in.
    /// </summary>
    public class SaciServerConfig
    {
        /// <summary>
        /// Check if the file config saci exist.
        /// </summary>
        public bool SaciExists { get; set; }

        /// <summary>
        /// Endpoint of the soap connection.
        /// </summary>
        public string? EndPoint { get; set; }

        /// <summary>
        /// Message obtained from WS Security Users, if the project is succesfull is empty or have the endpoint.
        /// </summary>
        public string? Message { get; set; }

        /// <summary>
        /// User of the SAAC-DIGITAL.
        /// </summary>
        public string? User { get; set; }

        /// <summary>
        /// Password encrypted that is obtained from DAI-BriteVex or DB.
        /// </summary>
        public string? Password { get; set; }
    }
}
