/*
 * Turns one node's five attribute strings into numbers, all set once by the constructor and
 * read-only afterwards; any value that fails to parse stays zero instead of raising.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class SeparacionIndemnizacion
    {

        public decimal TotalPagado { get; private set; }

        public int NumAniosServicio { get; private set; }

        public decimal UltimoSueldoMensOrd { get; private set; }

        public decimal IngresoAcumulable { get; private set; }

        public decimal IngresoNoAcumulable { get; private set; }

        public SeparacionIndemnizacion(dynamic nodoSeparacionIndemnizacion)
        {
            // A null node returns at once, leaving every property at its default of zero.
            if (nodoSeparacionIndemnizacion == null) { return; }
            // Decimals parse with NumberStyles.Number under the invariant culture, so "1,500.25"
            // gives 1500.25; a failed parse leaves 0.
            decimal.TryParse(nodoSeparacionIndemnizacion["TotalPagado"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal totalPagado);
            TotalPagado = totalPagado;

            // This uses integer style and the current culture, so "12.5" fails and gives 0.
            int.TryParse(nodoSeparacionIndemnizacion["NumAñosServicio"].Value, out int numAniosServicio);
            NumAniosServicio = numAniosServicio;

            decimal.TryParse(nodoSeparacionIndemnizacion["UltimoSueldoMensOrd"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ultimoSueldoMensOrd);
            UltimoSueldoMensOrd = ultimoSueldoMensOrd;

            decimal.TryParse(nodoSeparacionIndemnizacion["IngresoAcumulable"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ingresoAcumulable);
            IngresoAcumulable = ingresoAcumulable;

            decimal.TryParse(nodoSeparacionIndemnizacion["IngresoNoAcumulable"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ingresoNoAcumulable);
            IngresoNoAcumulable = ingresoNoAcumulable;
        }
    }
}
