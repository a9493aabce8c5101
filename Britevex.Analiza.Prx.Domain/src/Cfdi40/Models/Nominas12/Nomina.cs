/*
 * Builds a read-only payroll record from a dynamic node that is indexed by attribute or child
 * name, where each attribute's text is read through .Value. Dates go through
 * NominaHelpers.GetValidDate, and numbers are parsed with the invariant culture. Child nodes whose
 * keys carry the "nomina12:" prefix become sub-objects only when they are present. A null node
 * leaves every property at its default.
 */
using System;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class Nomina
    {

        public string Version { get; private set; }
        public string TipoNomina { get; private set; }
        public DateTime FechaPago { get; private set; }
        public DateTime FechaInicialPago { get; private set; }
        public DateTime FechaFinalPago { get; private set; }
        public decimal NumDiasPagados { get; private set; }
        public decimal? TotalPercepciones { get; private set; }
        public decimal? TotalDeducciones { get; private set; }
        public decimal? TotalOtrosPagos { get; private set; }

        public NominaEmisor Emisor { get; private set; }
        public NominaReceptor Receptor { get; private set; }
        public Percepciones Percepciones { get; private set; }
        public Deducciones Deducciones { get; private set; }
        public OtrosPagos OtrosPagos { get; private set; }
        public Incapacidades Incapacidades { get; private set; }

        public Nomina(dynamic nodoNomina)
        {
            // With a null node, strings and sub-objects stay null, dates stay DateTime.MinValue
            // and numbers stay null or zero.
            if (nodoNomina == null)
                return;

            Version = nodoNomina["Version"].Value;
            TipoNomina = nodoNomina["TipoNomina"].Value;
            // The cast to DateTime? lets ?? work on the dynamic result. A null from GetValidDate
            // becomes DateTime.MinValue rather than an exception.
            FechaPago = (DateTime?)NominaHelpers.GetValidDate(nodoNomina["FechaPago"].Value) ?? default(DateTime);
            FechaInicialPago = (DateTime?)NominaHelpers.GetValidDate(nodoNomina["FechaInicialPago"].Value) ?? default(DateTime);
            FechaFinalPago = (DateTime?)NominaHelpers.GetValidDate(nodoNomina["FechaFinalPago"].Value) ?? default(DateTime);

            decimal dValue = 0;
            // A failed parse sets dValue to 0. NumberStyles.Number with the invariant culture
            // reads "1,234.50" as 1234.50 on any server culture.
            decimal.TryParse(nodoNomina["NumDiasPagados"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue);
            NumDiasPagados = dValue;

            // A missing attribute yields "0", so each total ends up 0 rather than null, even
            // though the property is nullable.
            var strValue = (string)(nodoNomina["TotalPercepciones"]?.Value ?? "0");
            // Reusing dValue is harmless because TryParse always overwrites it, writing 0 on
            // failure, so no earlier value carries over.
            decimal.TryParse(strValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue);
            TotalPercepciones = dValue;

            strValue = (string)(nodoNomina["TotalDeducciones"]?.Value ?? "0");
            decimal.TryParse(strValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue);
            TotalDeducciones = dValue;

            strValue = (string)(nodoNomina["TotalOtrosPagos"]?.Value ?? "0");
            decimal.TryParse(strValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue);
            TotalOtrosPagos = dValue;

            // Each Init method looks up one prefixed child node and leaves its property null when
            // that child is absent, so callers must null-check these sub-objects.
            InitNominaEmisor(nodoNomina);
            InitNominaReceptor(nodoNomina);
            InitPercepciones(nodoNomina);
            InitDeducciones(nodoNomina);
            InitOtrosPagos(nodoNomina);
            InitIncapacidades(nodoNomina);
        }

        private void InitIncapacidades(dynamic nodoNomina)
        {
            // Only the key with the "nomina12:" prefix is matched, so an unprefixed child would be
            // ignored.
            var rNomina = nodoNomina["nomina12:Incapacidades"];
            if (rNomina == null)
                return;

            Incapacidades = new Incapacidades(rNomina);
        }

        private void InitOtrosPagos(dynamic nodoNomina)
        {
            var rNomina = nodoNomina["nomina12:OtrosPagos"] ;
            if (rNomina == null)
                return;

            OtrosPagos = new OtrosPagos(rNomina);
        }

        private void InitDeducciones(dynamic nodoNomina)
        {
            var rNomina = nodoNomina["nomina12:Deducciones"];
            if (rNomina == null)
                return;

            Deducciones = new Deducciones(rNomina);
        }

        private void InitPercepciones(dynamic nodoNomina)
        {
            var rNomina = nodoNomina["nomina12:Percepciones"];
            if (rNomina == null)
                return;

            Percepciones = new Percepciones(rNomina);
        }

        private void InitNominaReceptor(dynamic nodoNomina)
        {
            var rNomina = nodoNomina["nomina12:Receptor"];
            if (rNomina == null)
                return;

            Receptor = new NominaReceptor(rNomina);
        }

        private void InitNominaEmisor(dynamic nodoNomina)
        {
            var rNomina = nodoNomina["nomina12:Emisor"];
            if (rNomina == null)
                return;

            Emisor = new NominaEmisor(rNomina);
        }
    }
}
