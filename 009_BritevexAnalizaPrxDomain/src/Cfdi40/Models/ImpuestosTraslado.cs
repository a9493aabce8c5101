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
    if (nodoTraslado == null)
    {
      return;
    }

    _ = decimal.TryParse(nodoTraslado["Base"].Value, out decimal baseValue);
    _ = decimal.TryParse(nodoTraslado["TasaOCuota"]?.Value ?? "0", out decimal tasaCuotaValue);
    _ = decimal.TryParse(nodoTraslado["Importe"]?.Value ?? "0", out decimal importeValue);

    Base = baseValue;
    Impuesto = nodoTraslado["Impuesto"];
    TipoFactor = nodoTraslado["TipoFactor"];
    TasaOCuota = tasaCuotaValue;
    Importe = importeValue;
  }
}
