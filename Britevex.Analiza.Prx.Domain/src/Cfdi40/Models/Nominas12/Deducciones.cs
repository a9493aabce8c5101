/*
 * Builds payroll deductions from a dynamic JSON node: the constructor parses both totals as
 * invariant-culture decimals, then InitDeduccion turns the "nomina12:Deduccion" child, an array or
 * a single object, into Deduccion items.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class Deducciones
    {
        public decimal? TotalOtrasDeducciones { get; private set; }
        public decimal? TotalImpuestosRetenidos { get; set; }

        public List<Deduccion> Items { get; private set; }

        public Deducciones(dynamic nodoDeducciones)
        {
            // A null node leaves both totals and Items null; for any other node the totals are
            // never null.
            if (nodoDeducciones == null) { return; }

            // A missing attribute falls back to "0", and a failed TryParse sets 0, so a value such
            // as "abc" also gives 0 rather than null.
            decimal.TryParse(nodoDeducciones["TotalOtrasDeducciones"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal TotalOtrasDeducciones);
            this.TotalOtrasDeducciones = TotalOtrasDeducciones;

            decimal.TryParse(nodoDeducciones["TotalImpuestosRetenidos"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal TotalImpuestosRetenidos);
            this.TotalImpuestosRetenidos = TotalImpuestosRetenidos;

            InitDeduccion(nodoDeducciones);
        }

        private void InitDeduccion(dynamic nodoDeducciones)
        {
            var nodoItemDeducciones = nodoDeducciones["nomina12:Deduccion"];
            // Without this child, Items stays null rather than empty.
            if (nodoItemDeducciones == null) { return; }


            Items = new List<Deduccion>();

            // Any node that is not a JArray is taken as one deduction.
            if (nodoItemDeducciones is Newtonsoft.Json.Linq.JArray)
            {
                foreach (var item in (Newtonsoft.Json.Linq.JArray)nodoItemDeducciones)
                {
                    Items.Add(new Deduccion(item));
                }
            }
            else
            {
                Items.Add(new Deduccion(nodoItemDeducciones));
            }
        }
    } 
}
