/*
 * Reads a favorable-balance compensation node into a balance, a year and a remaining amount. Each
 * value is parsed on its own, so a failed parse zeroes only that value. A null node leaves all
 * three at 0.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Globalization;
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12;

public class CompensacionSaldosAFavor
{
    public decimal SaldoAFavor { get; private set; }
    public int Anio { get; private set; }
    public decimal RemanenteSalFav { get; private set; }
    public CompensacionSaldosAFavor(dynamic nodoCompensacionSaldosAFavor)
    {
        if (nodoCompensacionSaldosAFavor == null)
            return;
        // Value is read without a null fallback here, unlike the market-value model.
        decimal.TryParse(nodoCompensacionSaldosAFavor["SaldoAFavor"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _SaldoAFavor);
        this.SaldoAFavor = _SaldoAFavor;

        // The attribute name is spelled "Año". int.TryParse with no culture uses integer style and
        // the current culture, so "12.0" fails and gives 0.
        int.TryParse(nodoCompensacionSaldosAFavor["Año"].Value, out int _Anio);
        this.Anio = _Anio;

        decimal.TryParse(nodoCompensacionSaldosAFavor["RemanenteSalFav"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _RemanenteSalFav);
        this.RemanenteSalFav = _RemanenteSalFav;
    }
}
