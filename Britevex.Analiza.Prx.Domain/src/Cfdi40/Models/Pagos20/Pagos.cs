/*
 * Builds a payments model from a dynamic JSON node. It reads the version, builds the totals from
 * that same node, and then turns each "pago20:Pago" entry into a Pago, whether the entry is an
 * array or a single node.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20
{
  public class Pagos
  {
    public string Version { get; private set; }
    public List<Pago> Items { get; private set; }
    public Totales Totales { get; private set; }

    public Pagos(dynamic nodoPagos)
    {
      Version = nodoPagos["Version"];
      this.Totales = new Totales(nodoPagos);
      this.InitPagosList(nodoPagos);
    }
    private void InitPagosList(dynamic nodoPagos)
    {
      // The list starts empty, so a missing "pago20:Pago" key leaves Items empty instead of null.
      Items = [];
      dynamic nodo = nodoPagos["pago20:Pago"];
      if(nodo != null)
      {
        // A JArray holds several payments; any other non-null node counts as exactly one payment.
        if(nodo is JArray nodoMultiplePago)
        {
          foreach (JToken t in nodoMultiplePago)
            Items.Add(new Pago(t));
        }
        else
        {
          this.Items.Add(new Pago(nodo));
        }        
      }
    }
  }
}
