/*
 * Reads a share-grant node into its market value and grant price. A null node leaves both values
 * at 0.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Globalization;
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12;

public class AccionesOTitulos
{
    public decimal ValorMercado { get; private set; }
    public decimal PrecioAlOtorgarse { get; private set; }
    public AccionesOTitulos(dynamic nodoAccionesOTitulos)
    {
        if (nodoAccionesOTitulos == null)
            return;
        // A missing attribute yields null and falls back to "0". NumberStyles.Number with the
        // invariant culture accepts thousands separators, so "1,250.75" gives 1250.75. Text that
        // fails to parse also gives 0.
        decimal.TryParse(nodoAccionesOTitulos["ValorMercado"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _ValorMercado);
        this.ValorMercado = _ValorMercado;

        decimal.TryParse(nodoAccionesOTitulos["PrecioAlOtorgarse"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _PrecioAlOtorgarse);
        this.PrecioAlOtorgarse = _PrecioAlOtorgarse;
    }
}
