/*
 * Builds a payroll other-payment record from a dynamic JSON node. It reads three text attributes
 * and parses the amount with invariant culture. It then builds the nested employment-subsidy and
 * balance-compensation children only when their prefixed keys are present, leaving them null
 * otherwise.
 */
#region Using Directives
using Newtonsoft.Json;
using System.Globalization;

#endregion


namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12;

public class OtroPago
{
    public OtroPago(dynamic nodoOtroPago)
  {
    // A null node leaves every property at its default: null strings, null children and zero
    // amount.
    if (nodoOtroPago == null)
      return;
    this.TipoOtroPago = (string) nodoOtroPago["TipoOtroPago"].Value;
    this.Clave = (string) nodoOtroPago["Clave"].Value;
    this.Concepto = (string) nodoOtroPago["Concepto"].Value;
    // If parsing fails, the amount becomes zero without an error. With invariant culture and
    // NumberStyles.Number, "1,234.50" parses as 1234.50.
    decimal.TryParse(nodoOtroPago["Importe"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out Decimal importe);
    this.Importe = importe;
    this.InitSubsidioAlEmpleo(nodoOtroPago);
    this.InitCompensasionSaldosAFavor(nodoOtroPago);
  }

  public string TipoOtroPago { get; private set; }

  public string Clave { get; private set; }

  public string Concepto { get; private set; }

  public Decimal Importe { get; private set; }

  public SubsidioAlEmpleo SubsidioAlEmpleo { get; private set; }

  public CompensacionSaldosAFavor CompensacionSaldosAFavor { get; private set; }

  private void InitCompensasionSaldosAFavor(dynamic nodoOtroPago)
  {
    // The property is set only when this prefixed child key yields a non-null node.
    dynamic nodoOtroPago1 = nodoOtroPago["nomina12:CompensacionSaldosAFavor"];
    if (nodoOtroPago1 == null)
      return;
    this.CompensacionSaldosAFavor = new CompensacionSaldosAFavor(nodoOtroPago1);
  }

  private void InitSubsidioAlEmpleo(dynamic nodoOtroPago)
  {
    dynamic nodoOtroPago1 = nodoOtroPago["nomina12:SubsidioAlEmpleo"];
    if (nodoOtroPago1 == null)
      return;
    this.SubsidioAlEmpleo = new SubsidioAlEmpleo(nodoOtroPago1);
  }
}
