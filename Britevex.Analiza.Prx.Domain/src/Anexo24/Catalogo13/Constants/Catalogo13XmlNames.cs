/*
 * Holds the element and attribute names used to read an account catalog XML document, so parsing
 * code looks nodes and attributes up through these constants instead of repeating literal strings.
 * Element names carry the catalogocuentas prefix, while attribute names are unprefixed.
 */
namespace Britevex.Analiza.Prx.Domain.Anexo24.Catalogo13.Constants
{
    public class Catalogo13XmlNames
    {
        public const string NodoCatalogo = "catalogocuentas:Catalogo";
        public const string NodoCtas = "catalogocuentas:Ctas";
        public const string AtributoVersion = "Version";
        public const string AtributoRfc = "RFC";
        public const string AtributoMes = "Mes";
        public const string AtributoAnio = "Anio";
        public const string AtributoSello = "Sello";
        public const string AtributoCertificado = "Certificado";
        /// <summary>
        /// XML names are case-sensitive, so this attribute's lowercase first letter must stay as
        /// written to match.
        /// </summary>
        public const string AtributoNoCertificado = "noCertificado";
        public const string AtributoCodAgrup = "CodAgrup";
        public const string AtributoNumCta = "NumCta";
        public const string AtributoDesc = "Desc";
        public const string AtributoSubCtaDe = "SubCtaDe";
        public const string AtributoNivel = "Nivel";
        public const string AtributoNatur = "Natur";
    }
}
