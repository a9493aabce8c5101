/*
 * Holds the Spanish messages reported when an uploaded file fails a check: first the generic file
 * checks, then CFDI invoice checks, then checks for Anexo 24 trial balances and account catalogs.
 */
namespace Britevex.Analiza.App.Domain;

public class ValidationConstants
{
    /// <summary>
    /// Every member is static, so an instance gives access to nothing extra; the messages are read
    /// through the type name.
    /// </summary>
    public ValidationConstants()
    {
    }

    /// <summary>
    /// These are static readonly rather than const, so callers in other assemblies read the text at
    /// run time instead of a copy fixed when they were built.
    /// </summary>
    public static readonly string COMMONS_FILE_EXTENSION_IS_NOT_XML = "El tipo de archivo no es un XML.";
    public static readonly string COMMONS_EMPTY_FILE = "El archivo está vacío.";
    public static readonly string COMMONS_INVALID_FILE = "El archivo no es un CFDI (Anexo 20), Balanza o Catálogo de Cuentas (Anexo 24).";
    public static readonly string COMMONS_FILE_CONTENT_IS_NOT_XML = "El contenido del archivo no es un XML.";

    #region CFDI validations
    public static readonly string CFDI_INVALID_FILE = "No fue posible generar el Comprobante a partir del contenido del archivo.";
    public static readonly string CFDI_IS_NOT_STAMPED = "El Comprobante no contiene un Timbre Fiscal Digital.";
    public static readonly string CFDI_RFCS_ARE_NOT_IN_COMPANIES = "El RFC de las empresas del usuario no corresponde a alguno de los atributos Emisor.Rfc, Receptor.Rfc o a alguno de los atributos ACuentaTerceros.RfcACuentaTerceros.";
    #endregion

    #region Anexo24 validations

    /// <summary>
    /// This message covers a file that is neither a balance nor a catalog, while the two
    /// INVALID_FILE messages cover a recognized kind that could not be built.
    /// </summary>
    public static readonly string ANEXO24_NOT_VALID = "El contenido del archivo no corresponde a una Balanza de Comprobación o a un Catálogo de Cuentas.";
    public static readonly string ANEXO24_BALANZA_INVALID_FILE = "No fue posible generar la Balanza de Comprobación a partir del contenido del archivo.";
    public static readonly string ANEXO24_BALANZA_RFC_IS_NOT_IN_COMPANIES = "El RFC de las empresas del usuario no corresponde al atributo RFC de la Balanza de Comprobación.";
    public static readonly string ANEXO24_CATALOGO_INVALID_FILE = "No fue posible generar el Catálogo de Cuentas a partir del contenido del archivo.";
    public static readonly string ANEXO24_CATALOGO_RFC_IS_NOT_IN_COMPANIES = "El RFC de las empresas del usuario no corresponde al atributo RFC del Catálogo de Cuentas.";

    #endregion
}
