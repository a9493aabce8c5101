/*
 * Copies the NumeroPedimento attribute's value from a dynamic node; a null node leaves it null.
 */
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models;

public class InformacionAduanera
{
  public string NumeroPedimento { get; private set; }

  public InformacionAduanera(dynamic nodoInformacionAduanera)
  {
    if (nodoInformacionAduanera == null)
    {
      return;
    }

    NumeroPedimento = nodoInformacionAduanera["NumeroPedimento"].Value;
  }
}
