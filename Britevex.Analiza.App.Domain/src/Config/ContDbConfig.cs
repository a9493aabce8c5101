namespace Britevex.Analiza.App.Domain.Config
{
    /// <summary>
    /// Data of conection database.
    /// </summary>
    public class ContDbConfig
    {
        /// <summary>
        /// IP of the connection.
        /// </summary>
        public string? DireccionIPBD { get; set; }

        /// <summary>
        /// Instance of the database.
        /// </summary>
        public string? Instancia { get; set; }
        
        /// <summary>
        /// Name of the database.
        /// </summary>
        public string? Nombre { get; set; }

        /// <summary>
        /// Password used for conection.
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// Indicates if the password is used.
        /// </summary>
        public bool PasswordClave { get; set; }
    }
}
