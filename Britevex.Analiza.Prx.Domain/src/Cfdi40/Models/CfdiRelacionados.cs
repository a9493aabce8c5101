/*
 * Builds the related-invoices block from a dynamic JSON node by reading its relation type and
 * turning one or several child nodes into CfdiRelacionado entries.
 */
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class CfdiRelacionados
    {
        public string TipoRelacion { get; set; }

        public List<CfdiRelacionado> Items { get; set; }

        public CfdiRelacionados(dynamic nodoCfdiRelacionados)
        {
            // Atributos
            TipoRelacion = nodoCfdiRelacionados["TipoRelacion"].Value;

            // Nodos
            InitCfdiRelacionadosItems(nodoCfdiRelacionados);
        }

        private void InitCfdiRelacionadosItems(dynamic nodoCfdiRelacionados)
        {
            var nodos = nodoCfdiRelacionados["cfdi:CfdiRelacionado"];
            // With no child entries, the method returns early and Items stays null, not an empty
            // list.
            if (nodos == null)
            {
                return;
            }

            Items = [];
            // A single reference arrives as one node and several arrive as a JArray, so both
            // shapes end up as list entries.
            if (nodos is JArray)
            {
                foreach (var nodo in nodos)
                {
                    Items.Add(new CfdiRelacionado(nodo));
                }
            }
            else
            {
                Items.Add(new CfdiRelacionado(nodos));
            }
        }
    }
}
