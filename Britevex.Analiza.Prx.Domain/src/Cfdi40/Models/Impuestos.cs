/*
 * Builds a CFDI 4.0 tax summary from a dynamic JSON node. The constructor reads the two totals,
 * then passes each withheld and transferred entry to ImpuestosRetencion or ImpuestosTraslado. Both
 * lists must be created before the two Init methods run, since those methods only append to them.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class Impuestos
    {
        public decimal? TotalImpuestosRetenidos { get; private set; }
        public decimal? TotalImpuestosTrasladados { get; private set; }
        public List<ImpuestosRetencion> Retenciones { get; private set; }
        public List<ImpuestosTraslado> Traslados { get; private set; }

        public Impuestos(dynamic nodoImpuestos)
        {
            // A null node leaves every property null, lists included, so an absent tax node can be
            // told apart from zero taxes.
            if (nodoImpuestos == null) return;

            Retenciones = new List<ImpuestosRetencion>();
            Traslados = new List<ImpuestosTraslado>();

            decimal retenciones, traslados;
            // A missing or unparsable total becomes 0. With invariant culture and
            // NumberStyles.Number, "1,234.50" parses to 1234.50.
            decimal.TryParse(nodoImpuestos["TotalImpuestosRetenidos"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out retenciones);
            decimal.TryParse(nodoImpuestos["TotalImpuestosTrasladados"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out traslados);
            TotalImpuestosRetenidos = retenciones;
            TotalImpuestosTrasladados = traslados;

            InitRetenciones(nodoImpuestos);
            InitTraslados(nodoImpuestos);
        }

        private void InitTraslados(dynamic nodoImpuestos)
        {
            // Despite its name, this method fills Retenciones from cfdi:Retenciones.
            var token = nodoImpuestos["cfdi:Retenciones"];
            if (token == null) return;

            var traslado = token["cfdi:Retencion"];
            // A single entry arrives as one token and several arrive as a JArray; either way,
            // entries are added in document order.
            if (traslado is JArray array)
            {
                foreach (var item in array)
                {
                    Retenciones.Add(new ImpuestosRetencion(item));
                }
            }
            else
            {
                Retenciones.Add(new ImpuestosRetencion(traslado));
            }
        }

        private void InitRetenciones(dynamic nodoImpuestos)
        {
            // Fills Traslados from cfdi:Traslados, using the same single-or-array rule.
            var token = nodoImpuestos["cfdi:Traslados"];
            if (token == null) return;

            var traslado = token["cfdi:Traslado"];
            if (traslado is JArray array)
            {
                foreach (var item in array)
                {
                    Traslados.Add(new ImpuestosTraslado(item));
                }
            }
            else
            {
                Traslados.Add(new ImpuestosTraslado(traslado));
            }
        }
    }
}
