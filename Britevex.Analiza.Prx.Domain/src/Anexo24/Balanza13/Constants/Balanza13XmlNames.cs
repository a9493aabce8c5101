/*
 * String constants naming XML nodes and attributes: two prefixed node names, then two attribute
 * groups, the second of which matches the keys Ctas reads from each entry.
 */
namespace Britevex.Analiza.Prx.Domain.Anexo24.Balanza13.Constants;
public class Balanza13XmlNames
{
    public const string NodoBalanza = "BCE:Balanza";
    public const string NodoCtas = "BCE:Ctas";

    public const string AtributoVersion = "Version";
    public const string AtributoRfc = "RFC";
    public const string AtributoMes = "Mes";
    public const string AtributoAnio = "Anio";
    public const string AtributoTipoEnvio = "TipoEnvio";
    public const string AtributoFechaModBal = "FechaModBal";
    public const string AtributoSello = "Sello";
    public const string AtributoCertificado = "Certificado";
    /// <summary>
    /// Starts with a lower-case letter, unlike the other attribute names; XML names are
    /// case-sensitive, so lookups must keep this exact spelling.
    /// </summary>
    public const string AtributoNoCertificado = "noCertificado";

    public const string AtributoNumCta = "NumCta";
    public const string AtributoSaldoIni = "SaldoIni";
    public const string AtributoDebe = "Debe";
    public const string AtributoHaber = "Haber";
    public const string AtributoSaldoFin = "SaldoFin";
}
