using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    /// <summary>
    /// Retención XML en el CFDI
    /// </summary>
    public class ConceptoImpuestoRetencion
    {
        public decimal Base { get; set; }

        /// <summary>
        /// Impuesto que se retiene
        /// </summary>
        public string Impuesto { get; set; }

        /// <summary>
        /// Tipo de factor
        /// </summary>
        public string TipoFactor { get; set; }

        /// <summary>
        /// Tasa o cuota del impuesto
        /// </summary>
        public decimal TasaOCuota { get; set; }

        /// <summary>
        /// Importe del impuesto
        /// </summary>
        public decimal Importe { get; set; }

        public ConceptoImpuestoRetencion(dynamic cir)
        {
            if (cir == null)
                return;

            decimal baseResult;
            decimal.TryParse(cir["Base"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out baseResult);

            decimal tasaOCuotaResult;
            decimal.TryParse(cir["TasaOCuota"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out tasaOCuotaResult);

            decimal importeResult;
            decimal.TryParse(cir["Importe"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out importeResult);

            Base = baseResult;
            Impuesto = cir["Impuesto"]?.Value;
            TipoFactor = cir["TipoFactor"]?.Value;
            TasaOCuota = tasaOCuotaResult;
            Importe = importeResult;
        }
    }
}
