/*
 * Builds the retention and transfer tax lists of one concept from a dynamic JSON node, wrapping
 * each entry in its own model class. A missing tax node or a missing "cfdi:Retenciones" or
 * "cfdi:Traslados" wrapper leaves the matching list empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class ConceptoImpuesto
    {
        public List<ConceptoImpuestoRetencion> Retenciones { get; private set; }
        public List<ConceptoImpuestoTraslado> Traslados { get; private set; }

        public ConceptoImpuesto(dynamic nodoImpuesto)
        {
            // The lists are created before the null check, so callers get empty lists, never null,
            // when there is no tax node.
            this.Retenciones = new List<ConceptoImpuestoRetencion>();
            this.Traslados = new List<ConceptoImpuestoTraslado>();
            if (nodoImpuesto == null) { return; }

            this.InitRetenciones(nodoImpuesto);
            this.InitTraslados(nodoImpuesto);
        }

        private void InitRetenciones(dynamic nodoImpuesto)
        {
            dynamic nodoRetenciones = nodoImpuesto["cfdi:Retenciones"];
            if (nodoRetenciones == null) { return; }

            dynamic nodoRetencion = nodoRetenciones["cfdi:Retencion"];
            // When there are several entries they form a JArray, and each element becomes one
            // retention; any other token is taken as a single entry.
            if (nodoRetencion is JArray)
            {
                foreach (JToken nodo in nodoRetencion)
                {
                    this.Retenciones.Add(new ConceptoImpuestoRetencion(nodo));
                }
            }
            else
                this.Retenciones.Add(new ConceptoImpuestoRetencion(nodoRetencion));
        }

        private void InitTraslados(dynamic nodoImpuesto)
        {
            dynamic nodoTraslados = nodoImpuesto["cfdi:Traslados"];
            if (nodoTraslados == null) { return; }

            dynamic nodoTraslado = nodoTraslados["cfdi:Traslado"];
            // Transfers get the same single-or-array handling as retentions.
            if (nodoTraslado is JArray)
            {
                foreach (JToken nodo in nodoTraslado)
                {    
                    this.Traslados.Add(new ConceptoImpuestoTraslado(nodo));
                }
            }
            else
                this.Traslados.Add(new ConceptoImpuestoTraslado(nodoTraslado));
        }
    }
}
