/*
 * Reads SubsidioCausado from a dynamic node as a decimal; a null node leaves it 0.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
  public class SubsidioAlEmpleo
  {
    public decimal SubsidioCausado 
    {get; private set;}
    
    public SubsidioAlEmpleo(dynamic nodoSubsidioAlEmpleo)
    {
      if(nodoSubsidioAlEmpleo==null)
        return;

      // An unparseable value leaves 0, since the TryParse result is not checked.
      decimal.TryParse(nodoSubsidioAlEmpleo["SubsidioCausado"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal subsidio);
      this.SubsidioCausado = subsidio;
    }

  }
}
