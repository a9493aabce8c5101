/*
 * Reads OrigenRecurso and MontoRecursoPropio from a dynamic JSON node; a null node leaves both
 * properties null.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class EntidadSNCF
    {
        public string OrigenRecurso { get; set; }
        public decimal? MontoRecursoPropio { get; set; }

        public EntidadSNCF(dynamic nodoEntidadSNCF)
        {
            if (nodoEntidadSNCF == null) { return; }

            OrigenRecurso = (string)nodoEntidadSNCF["OrigenRecurso"].Value;

            // A missing or unparseable amount becomes 0 instead of null.
            decimal.TryParse(nodoEntidadSNCF["MontoRecursoPropio"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal MontoRecursoPropio);
            this.MontoRecursoPropio = MontoRecursoPropio;
        }
    } 
}
