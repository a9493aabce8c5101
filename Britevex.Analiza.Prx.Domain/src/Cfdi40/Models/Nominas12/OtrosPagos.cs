/*
 * Turns the "nomina12:OtroPago" child of a Newtonsoft JSON node into a list of OtroPago objects,
 * wrapping each array element or the lone object.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    /// <summary>
    /// Elemento OtrosPagos del Complemento Nomina
    /// </summary>
    public class OtrosPagos
    {
        #region PROPIEDADES
        /// <summary>
        /// Stays null when the node or its child is missing, so callers must check before
        /// iterating.
        /// </summary>
        public List<OtroPago> Items { get; private set; }
        #endregion
        #region CONSTRUCTOR
        public OtrosPagos(dynamic nodoOtrosPagos)
        {
            if (nodoOtrosPagos == null) return;

            InitOtroPago(nodoOtrosPagos);
        }
        #endregion
        #region METODOS PRIVADOS
        private void InitOtroPago(dynamic nodoOtrosPagos)
        {
            dynamic nodoOtroPago = nodoOtrosPagos["nomina12:OtroPago"];

            if (nodoOtroPago == null) return;

            Items = new List<OtroPago>();

            // Several entries arrive as a JArray, a single one as a plain object.
            if (nodoOtroPago is JArray)
            {
                foreach (JToken nodoToken in nodoOtroPago)
                {
                    Items.Add(new OtroPago(nodoToken));
                }
            }
            else
            {
                Items.Add(new OtroPago(nodoOtroPago));
            }
        }
        #endregion

    }
}
