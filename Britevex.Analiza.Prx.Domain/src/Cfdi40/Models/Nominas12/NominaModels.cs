/*
 * Reads a payroll issuer node into read-only properties, with an optional nested entity object,
 * and provides a helper that turns a date string into a nullable DateTime.
 */
using System;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class NominaEmisor
    {
        public string Curp { get; private set; }
        public string RegistroPatronal { get; private set; }

        public string RfcPatronOrigen { get; private set; }
        public EntidadSNCF EntidadSNCF { get; private set; }
        /// <summary>
        /// A null node leaves every property null.
        /// </summary>
        public NominaEmisor(dynamic nodoEmisor)
        {
            if (nodoEmisor == null)
                return;


            // The null-conditional access yields null for any attribute the node lacks.
            Curp = nodoEmisor["Curp"]?.Value;
            RegistroPatronal = nodoEmisor["RegistroPatronal"]?.Value;
            RfcPatronOrigen = nodoEmisor["RfcPatronOrigen"]?.Value;

            InitEntidadSNCF(nodoEmisor);
        }

        private void InitEntidadSNCF(dynamic nodoEmisor)
        {
            // EntidadSNCF stays null when the node has no such child.
            dynamic nodoEntidadSNCF = nodoEmisor["nomina12:EntidadSNCF"];
            if (nodoEntidadSNCF == null)
                return;
            this.EntidadSNCF = new EntidadSNCF(nodoEntidadSNCF);
        }

    }

    public static class NominaHelpers
    {
        public static DateTime? GetValidDate(string date)
        {
            if (string.IsNullOrEmpty(date))
                return null;
            // A date-only value gets a midnight time appended before parsing.
            if (!date.Contains("T"))
                date += "T00:00:00";
            DateTime result;
            // Parsing uses the current culture, and any unparseable text yields null.
            if (DateTime.TryParse(date, out result))
                return result;
            return null;
        }
    }
}
