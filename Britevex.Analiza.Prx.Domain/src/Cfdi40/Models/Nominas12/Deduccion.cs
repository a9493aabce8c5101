/*
 * Copies a deduction's type, key, concept and amount from a dynamically indexed node into
 * properties that only the constructor sets.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class Deduccion
    {
        public string TipoDeduccion { get; private set; }
        public string Clave { get; private set; }
        public string Concepto { get; private set; }
        public decimal Importe { get; private set; }
        public Deduccion(dynamic nodoDeduccion)
        {
            // A null node leaves all properties at their defaults: null strings and a zero amount.
            if (nodoDeduccion == null)
            {
                return;
            }

            TipoDeduccion = nodoDeduccion["TipoDeduccion"].Value;
            Clave = nodoDeduccion["Clave"].Value;
            Concepto = nodoDeduccion["Concepto"].Value;
            // Invariant culture expects a dot as the decimal separator, so "1234.50" parses as
            // 1234.50; unparsable text leaves Importe at 0.
            decimal.TryParse(nodoDeduccion["Importe"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal valDecimal);
            Importe = valDecimal;
        }
    }
}
