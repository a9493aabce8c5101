/*
 * Builds a retention entry from a dynamic node's ImpuestoP and ImporteP values; a null node leaves
 * both properties at their defaults.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20
{
  public class RetencionP
  {
    public string ImpuestoP { get; private set; }
    public decimal ImporteP { get; private set; }

    public RetencionP(dynamic? nodoRetencionP)
    {
      if (nodoRetencionP == null)
        return;

      decimal importeP;

      // A missing ImporteP reads as "0", and an unparsable one also yields 0.
      decimal.TryParse(nodoRetencionP["ImporteP"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out importeP);

      ImpuestoP = nodoRetencionP["ImpuestoP"].Value;
      ImporteP = importeP;
    }
  }
}
