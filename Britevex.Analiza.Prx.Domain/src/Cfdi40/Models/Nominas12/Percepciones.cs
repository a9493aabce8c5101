/*
 * Builds a read-only payroll perceptions model from a dynamic JSON node. The constructor parses
 * the five totals as decimals, then hands the child nodes to the three Init methods, which fill
 * Items and the two optional sections. Each Init method reads its own key and does not depend on
 * the others.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class Percepciones
    {
        public decimal? TotalSueldos{ get; private set; }
        public decimal? TotalSeparacionIndemnizacion { get; private set; }
        public decimal? TotalJubilacionPensionRetiro { get; private set; }
        public decimal TotalGravado { get; private set; }
        public decimal TotalExento { get; private set; }
        public List<Percepcion> Items { get; private set; } = new List<Percepcion>();
        public JubilacionPensionRetiro JubilacionPensionRetiro { get; private set; }
        public SeparacionIndemnizacion SeparacionIndemnizacion { get; private set; }

        /// <summary>
        /// A null node returns at once, so the nullable totals stay null, the two decimals stay 0,
        /// Items keeps its empty initializer list and both sections stay null.
        /// </summary>
        public Percepciones(dynamic nodoPercepciones) 
        {
            if (nodoPercepciones == null) return;

            // An absent value falls back to "0". Invariant culture with NumberStyles.Number makes
            // "1,234.50" parse as 1234.50 on any machine. Malformed text fails TryParse and is
            // silently stored as 0.
            decimal.TryParse(nodoPercepciones["TotalSueldos"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal totalSueldos);
            TotalSueldos = totalSueldos;

            decimal.TryParse(
                nodoPercepciones["TotalSeparacionIndemnizacion"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture,
                out decimal totalSeparacionIndemnizacion);

            TotalSeparacionIndemnizacion = totalSeparacionIndemnizacion;

            decimal.TryParse(
                nodoPercepciones["TotalJubilacionPensionRetiro"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture,
                out decimal totalJubilacionPensionRetiro);

            TotalJubilacionPensionRetiro = totalJubilacionPensionRetiro;

            // No fallback here: a missing key passes null, TryParse returns false and the total
            // becomes 0.
            decimal.TryParse(nodoPercepciones["TotalGravado"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal totalGravado);
            TotalGravado = totalGravado;

            decimal.TryParse(nodoPercepciones["TotalExento"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal totalExento);
            TotalExento = totalExento;

            InitPercepcion(nodoPercepciones);
            InitJubilacionPensionRetiro(nodoPercepciones);
            InitSeparacionIndemnizacion(nodoPercepciones);
        }

        private void InitSeparacionIndemnizacion(dynamic nodoPercepciones)
        {
            // Child elements are looked up with the "nomina12:" prefix, while totals use bare
            // keys.
            dynamic separacionIndemnizacion = nodoPercepciones["nomina12:SeparacionIndemnizacion"];

            // An absent section leaves the property null, so callers must check it.
            if (separacionIndemnizacion == null) return;

            SeparacionIndemnizacion = new SeparacionIndemnizacion(separacionIndemnizacion);
        }

        private void InitJubilacionPensionRetiro(dynamic nodoPercepciones)
        {
            dynamic jubilacionPensionRetiro = nodoPercepciones["nomina12:JubilacionPensionRetiro"];

            if (jubilacionPensionRetiro == null) return;

            JubilacionPensionRetiro = new JubilacionPensionRetiro(jubilacionPensionRetiro);
        }

        private void InitPercepcion(dynamic nodoPercepciones)
        {
            dynamic percepciones = nodoPercepciones["nomina12:Percepcion"];

            if (percepciones == null) return;

            Items = new List<Percepcion>();
            // One Percepcion arrives as a single object and several arrive as a JArray. Both
            // shapes end up as a list.
            if (percepciones is JArray)
            {
                foreach (var percepcion in (JArray)percepciones)
                {
                    Items.Add(new Percepcion(percepcion));
                }
            }
            else Items.Add(new Percepcion(percepciones));
        }
    }
}
