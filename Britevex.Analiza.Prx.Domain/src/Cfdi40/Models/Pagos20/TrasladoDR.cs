/*
 * Builds a transferred-tax record from a dynamic node by reading named attributes, parsing numbers
 * with invariant culture and defaulting missing ones.
 */
using System;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20
{
    public class TrasladoDR
    {
        public decimal BaseDR { get; private set; }
        public string ImpuestoDR { get; private set; }
        public string TipoFactorDR { get; private set; }
        public Decimal? TasaOCuotaDR { get; private set; }
        public decimal? ImporteDR { get; private set; }
        public TrasladoDR(dynamic nodoTrasladoDR)
        {
            // A null node leaves every property at its default: zero BaseDR and null strings and
            // amounts.
            if (nodoTrasladoDR == null)
            {
                return;
            };

            // A failed parse leaves zero, so "abc" gives 0.
            decimal.TryParse(nodoTrasladoDR["BaseDR"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal trasladoDR_BaseDR);
            // A missing attribute parses as "0", so these nullable properties hold 0, not null.
            decimal.TryParse(nodoTrasladoDR["TasaOCuotaDR"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal trasladoDR_TasaOCuotaDR);
            decimal.TryParse(nodoTrasladoDR["ImporteDR"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal trasladoDR_ImporteDR);

            BaseDR = trasladoDR_BaseDR;
            ImpuestoDR = nodoTrasladoDR["ImpuestoDR"]?.Value ?? string.Empty;
            TipoFactorDR = nodoTrasladoDR["TipoFactorDR"]?.Value ?? string.Empty;
            TasaOCuotaDR = trasladoDR_TasaOCuotaDR;
            ImporteDR = trasladoDR_ImporteDR;
        }
    }
}
