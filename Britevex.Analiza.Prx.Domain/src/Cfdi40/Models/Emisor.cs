/*
 * Holds the issuer fields of the Emisor XML node, set directly or read by key from a runtime-bound
 * node.
 */
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    /// <summary>
    /// Representa la estructura del nodo Emisor dentro del XML.
    /// </summary>
    public class Emisor
    {
        public string Nombre { get; set; }
        public string Rfc { get; set; }
        public string RegimenFiscal { get; set; }
        public string ResidenciaFiscal { get; set; }
        public string FacAtrAdquirente { get; set; }

        public Emisor() { }
        /// <summary>
        /// Members of the dynamic node resolve at runtime, so a node lacking the indexer or Value
        /// fails here.
        /// </summary>
        public Emisor(dynamic nodoContribuyente)
        {
            // A null entry or null Value yields an empty string, unlike the parameterless
            // constructor, which leaves properties null.
            Rfc = nodoContribuyente["Rfc"]?.Value ?? string.Empty;
            Nombre = nodoContribuyente["Nombre"]?.Value ?? string.Empty;
            RegimenFiscal = nodoContribuyente["RegimenFiscal"]?.Value ?? string.Empty;
            ResidenciaFiscal = nodoContribuyente["ResidenciaFiscal"]?.Value ?? string.Empty;
            FacAtrAdquirente = nodoContribuyente["FacAtrAdquirente"]?.Value ?? string.Empty;
        }
    }
}
