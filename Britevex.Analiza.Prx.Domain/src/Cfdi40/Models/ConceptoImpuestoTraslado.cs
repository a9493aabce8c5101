/*
 * Builds one transferred-tax entry from a dynamic node indexed by attribute name, parsing numeric
 * attributes as invariant-culture decimals and copying Impuesto and TipoFactor as returned.
 */
using System.Xml.XPath;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class ConceptoImpuestoTraslado
    {
        public decimal Base { get; private set; }
        public string Impuesto { get; private set; }
        public string TipoFactor { get; private set; }
        public decimal? TasaOCuota { get; private set; }
        public decimal? Importe { get; private set; }
        public ConceptoImpuestoTraslado(dynamic cit)
        {
            // A null node leaves every property at its default: Base 0, the rest null.
            if (cit == null) return;
            decimal.TryParse(cit["Base"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _base);
            // A missing attribute falls back to "0" and a failed parse yields 0, so TasaOCuota and
            // Importe are 0, not null, past here.
            decimal.TryParse(cit["TasaOCuota"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tasaOCuota);
            decimal.TryParse(cit["Importe"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importe);
            Base = _base;
            Impuesto = cit["Impuesto"];
            TipoFactor=cit["TipoFactor"];
            TasaOCuota = tasaOCuota;
            Importe= importe;

        }

    }
}
