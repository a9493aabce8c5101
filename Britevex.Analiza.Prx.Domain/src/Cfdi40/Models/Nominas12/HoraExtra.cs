/*
 * Turns one overtime node's attribute strings into typed values: a day count, a type string and
 * two decimals.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class HoraExtra
    {
        public int Dias { get; private set; }
        public string TipoHoras { get; private set; }
        public decimal HorasExtra { get; private set; }
        public decimal ImportePagado { get; private set; }

        public HoraExtra(dynamic nodoHoraExtra)
        {
            // A null node leaves every property at its default: zeros and a null TipoHoras.
            if (nodoHoraExtra == null) { return; }

            // A missing or unparseable value yields 0.
            int.TryParse(nodoHoraExtra["Dias"]?.Value ?? "0", out int dias);
            Dias = dias;

            TipoHoras = nodoHoraExtra["TipoHoras"].Value;

            // Invariant culture makes "2.5" read as 2.5 on any machine.
            decimal.TryParse(nodoHoraExtra["HorasExtra"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal horasExtra);
            HorasExtra = horasExtra;

            decimal.TryParse(nodoHoraExtra["ImportePagado"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importePagado);
            ImportePagado = importePagado;
        }
    }
}
