/*
 * Builds a tax transfer record from a dynamic node indexed by attribute name, reading its numbers
 * with the invariant culture.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models;

public class ImpuestosTraslado
{
  public decimal Base { get; private set; }
  public string Impuesto { get; private set; }
  public string TipoFactor { get; private set; }
  public decimal? TasaOCuota { get; private set; }
  public decimal? Importe { get; private set; }

  public ImpuestosTraslado(dynamic nodoTraslado)
  {
    // A null node leaves every property at its default value.
    if (nodoTraslado == null)
    {
      return;
    }

    _ = decimal.TryParse(nodoTraslado["Base"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal baseValue);
    // A missing or unparsable value becomes 0, so TasaOCuota and Importe are never null once a
    // node is given.
    _ = decimal.TryParse(nodoTraslado["TasaOCuota"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tasaCuotaValue);
    _ = decimal.TryParse(nodoTraslado["Importe"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importeValue);

    Base = baseValue;
    Impuesto = nodoTraslado["Impuesto"];
    TipoFactor = nodoTraslado["TipoFactor"];
    TasaOCuota = tasaCuotaValue;
    Importe = importeValue;
  }
}
