/*
 * Builds a read-only retention record for a related document by reading string attributes from a
 * dynamic node and parsing the numeric ones as invariant-culture decimals.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20
{
    public class RetencionDR
    {
        public decimal BaseDR { get; private set; }

        public string ImpuestoDR { get; private set; }

        public string TipoFactorDR { get; private set; }

        public decimal TasaOCuotaDR { get; private set; }

        public decimal ImporteDR { get; private set; }

        public RetencionDR(dynamic nodoRetencionDR)
        {
            // A null node leaves every amount at zero and both strings null.
            if (nodoRetencionDR == null)
            {
                return;
            }

            // Unparseable text becomes 0; NumberStyles.Number with invariant culture reads
            // "1,234.50" as 1234.50.
            decimal.TryParse(nodoRetencionDR["BaseDR"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal baseDR);
           
            // An absent rate or amount defaults to 0.
            decimal.TryParse((nodoRetencionDR["TasaOCuotaDR"]?.Value ?? "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tasaOCuotaDR);

            decimal.TryParse((nodoRetencionDR["ImporteDR"]?.Value ?? "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importeDR);

            BaseDR = baseDR;
            ImpuestoDR = nodoRetencionDR["ImpuestoDR"].Value;
            TipoFactorDR = nodoRetencionDR["TipoFactorDR"].Value;
            TasaOCuotaDR = tasaOCuotaDR;
            ImporteDR = importeDR;
        }
    }
}
