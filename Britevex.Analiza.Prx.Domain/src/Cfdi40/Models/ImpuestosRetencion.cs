/*
 * Builds a withheld-tax entry from a dynamic node, reading its "Impuesto" and "Importe" values.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models;

public class ImpuestosRetencion
{
    public string Impuesto { get; private set; }
    public decimal Importe { get; private set; }
    public ImpuestosRetencion(dynamic nodoRetencion)
    {
        // A null node leaves Impuesto null and Importe zero.
        if (nodoRetencion == null)
            return;

        // A missing or unparsable amount leaves importe at zero; the invariant culture makes
        // "1,250.50" read as 1250.50.
        decimal.TryParse(nodoRetencion["Importe"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importe);
        Importe = importe;
        Impuesto = nodoRetencion["Impuesto"]?.Value;
    }
}
