/*
 * Builds a database connection string from a key=value properties file whose path comes from the
 * options. GetConnectionString rereads the file through ReadConfigFile on every call, maps known
 * line prefixes onto a ContDbConfig, and decodes the password with Decrypt when the file flags it
 * as encoded. Read failures are logged and end in an empty string, while decoding failures
 * propagate as an exception.
 */
using System;
using System.IO;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography;
using System.Text;

namespace Britevex.Analiza.App.Application.Interop;

public class DbConfigService : IDbConfigService
{
    private readonly IAddOptions _addOptions;
    private readonly ILogger<DbConfigService> _logger;

    // Constructor que recibe las opciones y logger
    public DbConfigService(IAddOptions addOptions, ILogger<DbConfigService> logger)
    {
        _addOptions = addOptions;
        _logger = logger;
    }

    // Leer y procesar el archivo de configuración
    public ContDbConfig ReadConfigFile(string filePath)
    {
        // Only prefixes that appear are filled, and others keep the ContDbConfig defaults. A later
        // line with the same prefix overwrites an earlier one, and any exception, such as a
        // missing file, is logged and yields null rather than a partial object.
        ContDbConfig contDbConfig = null;
        try
        {
            contDbConfig = new ContDbConfig();
            foreach (string linea in File.ReadAllLines(filePath))
            {
                if (linea.StartsWith("user.direccionIPBD"))
                {
                    contDbConfig.DireccionIPBD = GetValue(linea);
                }
                else if (linea.StartsWith("user.instancia"))
                {
                    contDbConfig.Instancia = GetValue(linea);
                }
                else if (linea.StartsWith("user.nombre"))
                {
                    contDbConfig.Nombre = GetValue(linea);
                }
                else if (linea.StartsWith("user.password="))
                {
                    // The '=' in this test keeps a 'user.password.clave' line out of this branch,
                    // so that line reaches the next test.
                    contDbConfig.Password = GetValue(linea);
                }
                else if (linea.StartsWith("user.password.clave"))
                {
                    // Only 'true' in any letter case sets the flag. For example, 'TRUE' gives
                    // true, while 'yes' or an empty value gives false.
                    contDbConfig.PasswordClave = (GetValue(linea).ToLower() == "true");
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al leer archivo de configuración servidor");
            contDbConfig = null;
        }

        return contDbConfig;
    }

    // Obtener el valor de la línea de configuración
    private string GetValue(string linea)
    {
        // Splitting at the first '=' only keeps any later '=' in the value. For example,
        // 'user.nombre= ab=c ' gives 'ab=c', and a line with no '=' gives an empty string.
        string[] parts = linea.Split('=', 2);
        if (parts.Length > 1)
        {
            return parts[1].Trim();
        }
        return string.Empty;
    }

    // Obtener la cadena de conexión para la base de datos
    public string GetConnectionString(string database)
    {
        // Because the file is read on each call, edits take effect on the next call. A null read
        // returns an empty string in place of a connection string.
        ContDbConfig contDbConfig = ReadConfigFile(_addOptions.ServerBritevexPropsFile);
        if (contDbConfig == null)
        {
            _logger.LogError("No se pudo leer la configuración del servidor");
            return string.Empty;
        }

        if (contDbConfig.PasswordClave)
        {
            // Descifrar la contraseña si es necesario
            contDbConfig.Password = DbConfigService.Decrypt(contDbConfig.Password);
        }

        // Crear la cadena de conexión
        string connectionString = contDbConfig.PasswordClave
            ? $"Server={contDbConfig.DireccionIPBD}\\{contDbConfig.Instancia};Database={database};User Id={contDbConfig.Nombre};Password={contDbConfig.Password};"
            : $"Server={contDbConfig.DireccionIPBD}\\{contDbConfig.Instancia};Database={database};User Id={contDbConfig.Nombre};Password={contDbConfig.Password};";

        // The result has the shape Server=<address>\<instance>;Database=<database>;User
        // Id=<name>;Password=<password>; and only the database name comes from the argument.
        return connectionString;
    }

    // Método para descifrar la contraseña
    public static string Decrypt(string encryptedPassword)
    {
        // Decoding has three stages: every five decimal digits become one UTF-16 char, those chars
        // are read as Base64, and the bytes are DES-decrypted (ECB, PKCS7) and read as UTF-8.
        StringBuilder stringBuilder = new StringBuilder();
        try
        {
            // Integer division drops a trailing partial group. For example, a 12-character input
            // gives two chars, so the last two characters are ignored. As another example, the
            // group '00065' parses to 65 and appends 'A'.
            int num = encryptedPassword.Length / 5;
            for (int i = 0; i < num; i++)
            {
                int charCode = int.Parse(encryptedPassword.Substring(i * 5, 5));
                stringBuilder.Append((char)charCode);
            }

            // Convertir Base64 a bytes y descifrar con DES
            byte[] array = Convert.FromBase64String(stringBuilder.ToString());
            byte[] key = Array.ConvertAll(new sbyte[]
            {
            0, 0, 0, 0, 0, 0, 0, 0}, (sbyte A_0) => (byte)A_0);

            using DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            using ICryptoTransform decryptor = dESCryptoServiceProvider.CreateDecryptor();
            // A byte length that is not a multiple of eight, or bad padding, throws here and is
            // caught below.
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(array, 0, array.Length));
        }
        catch (Exception)
        {
            // Every decoding failure, including null input or non-digit groups, surfaces as this
            // one message with no inner exception attached.
            throw new Exception("Error de descifrado en Contabilidad");
        }
    }
}
