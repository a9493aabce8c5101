/*
 * Builds a payroll receiver record from a dynamic JSON node (a Newtonsoft token), copying its
 * attribute values into properties that only this class sets. The constructor reads each
 * attribute, turns the start date into a date through NominaHelpers and parses the two salary
 * amounts with invariant culture, then calls InitSubContrataciones to wrap one or many
 * SubContratacion child nodes into a list. A null node leaves every property at its default.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class NominaReceptor
    {
        public string Curp { get; private set; } //Nominas12.Receptor@Curp
        public string NumSeguridadSocial { get; private set; } //Nominas12.Receptor@NumSeguridadSocial
        public DateTime? FechaInicioRelLaboral { get; private set; } //Nominas12.Receptor@FechaInicioRelLaboral
        public string Antiguedad { get; private set; } //Nominas12.Receptor@Antiguedad
        public string TipoContrato { get; private set; } //Nominas12.Receptor@TipoContrato
        public string Sindicalizado { get; private set; } //Nominas12.Receptor@Sindicalizado
        public string TipoJornada { get; private set; } //Nominas12.Receptor@TipoJornada
        public string TipoRegimen { get; private set; } //Nominas12.Receptor@TipoRegimen
        public string NumEmpleado { get; private set; } //Nominas12.Receptor@NumEmpleado
        public string Departamento { get; private set; } //Nominas12.Receptor@Departamento
        public string Puesto { get; private set; } //Nominas12.Receptor@Puesto
        public string RiesgoPuesto { get; private set; } //Nominas12.Receptor@RiesgoPuesto
        public string PeriodicidadPago { get; private set; } //Nominas12.Receptor@PeriodicidadPago
        public string Banco { get; private set; } //Nominas12.Receptor@Banco
        public string CuentaBancaria { get; private set; } //Nominas12.Receptor@CuentaBancaria
        public decimal? SalarioBaseCotApor { get; private set; } //Nominas12.Receptor@SalarioBaseCotApor
        public decimal? SalarioDiarioIntegrado { get; private set; } //Nominas12.Receptor@SalarioDiarioIntegrado
        public string ClaveEntFed { get; private set; } //Nominas12.Receptor@ClaveEntFed

        public List<SubContratacion> Subcontrataciones { get; private set; } //Nominas12.Receptor.SubContratacion

        public NominaReceptor(dynamic nodoReceptor)
        {
            if (nodoReceptor == null)
            {
                return;
            }

            // Curp, TipoContrato, TipoRegimen, NumEmpleado, PeriodicidadPago and ClaveEntFed are
            // read without ?., so a missing one makes the constructor throw instead of leaving the
            // property null.
            Curp = nodoReceptor["Curp"].Value;
            NumSeguridadSocial = nodoReceptor["NumSeguridadSocial"]?.Value;
            FechaInicioRelLaboral = NominaHelpers.GetValidDate(nodoReceptor["FechaInicioRelLaboral"]?.Value);
            // The lookup key is spelled with a diaeresis, unlike the property name, and must match
            // the node's key exactly.
            Antiguedad = nodoReceptor["Antigüedad"]?.Value;
            TipoContrato = nodoReceptor[("TipoContrato")].Value;
            Sindicalizado = nodoReceptor[("Sindicalizado")]?.Value;
            TipoJornada = nodoReceptor[("TipoJornada")]?.Value;
            TipoRegimen = nodoReceptor[("TipoRegimen")].Value;
            NumEmpleado = nodoReceptor[("NumEmpleado")].Value;
            Departamento = nodoReceptor[("Departamento")]?.Value;
            Puesto = nodoReceptor[("Puesto")]?.Value;
            RiesgoPuesto = nodoReceptor[("RiesgoPuesto")]?.Value;
            PeriodicidadPago = nodoReceptor[("PeriodicidadPago")].Value;
            Banco = nodoReceptor[("Banco")]?.Value;
            CuentaBancaria = nodoReceptor[("CuentaBancaria")]?.Value;
            // A missing attribute is parsed as "0", and failed parsing also leaves the out value
            // at 0, so both salary properties are never null once the node exists. For example,
            // "1,234.56" gives 1234.56 because NumberStyles.Number allows thousands separators,
            // while "abc" gives 0.
            decimal.TryParse(nodoReceptor[("SalarioBaseCotApor")]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal salarioBaseCotApor); SalarioBaseCotApor = salarioBaseCotApor;
            decimal.TryParse(nodoReceptor[("SalarioDiarioIntegrado")]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal salarioDiarioIntegrado); SalarioDiarioIntegrado = salarioDiarioIntegrado;
            ClaveEntFed = nodoReceptor[("ClaveEntFed")].Value;

            InitSubContrataciones(nodoReceptor);
        }

        private void InitSubContrataciones(dynamic nodoReceptor)
        {
            // This child key carries the "nomina12:" prefix, unlike the attribute keys read above.
            var nodoSubContratacion = nodoReceptor["nomina12:SubContratacion"];
            // With no child node the list stays null rather than empty, so callers must check for
            // null.
            if (nodoSubContratacion == null)
            {
                return;
            }

            Subcontrataciones = new List<SubContratacion>();
            // A repeated child arrives as a JArray and a single child as one token, and both cases
            // end up in the same list shape.
            if (nodoSubContratacion is JArray)
            {
                foreach (JToken nodoSubContratacionItem in nodoSubContratacion)
                {
                    Subcontrataciones.Add(new SubContratacion(nodoSubContratacionItem));
                }
            }
            else
            {
                Subcontrataciones.Add(new SubContratacion(nodoSubContratacion));
            }
        }
    }
}
