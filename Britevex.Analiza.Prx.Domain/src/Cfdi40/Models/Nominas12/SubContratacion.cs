/*
 * Copies a dynamic node's RfcLabora and PorcentajeTiempo into read-only properties; a null node
 * leaves them null and 0.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
  public class SubContratacion
  {
    public string RfcLabora 
    {get;private set;}
    public decimal PorcentajeTiempo 
    {get; private set;}

    public SubContratacion(dynamic nodoSubcontratacion)
    {
      if(nodoSubcontratacion==null)
        return;

      this.RfcLabora = nodoSubcontratacion["RfcLabora"].Value;
      // A missing or unparseable percentage becomes 0, and invariant culture reads "12.5" as 12.5.
      decimal.TryParse(nodoSubcontratacion["PorcentajeTiempo"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal porcentaje);
      this.PorcentajeTiempo = porcentaje;
    }
  }
}
