/*
 * Builds an immutable Ctas from one dynamically typed entry, parsing four amounts with invariant
 * culture and copying NumCta as text.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Anexo24.Balanza13.Models;
public class Ctas
{
    public string NumCta { get; private set; }
    public decimal SaldoIni { get; private set; }
    public decimal Debe { get; private set; }
    public decimal Haber { get; private set; }
    public decimal SaldoFin { get; private set; }

    public Ctas(dynamic cta)
    {
        // A value whose text fails to parse stays zero rather than throwing; NumberStyles.Number
        // accepts a sign, thousands separators and a decimal point, so "-1,234.50" gives -1234.50.
        decimal.TryParse(cta["SaldoIni"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal SaldoIni);
        decimal.TryParse(cta["Debe"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal Debe);
        decimal.TryParse(cta["Haber"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal Haber);
        decimal.TryParse(cta["SaldoFin"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal SaldoFin);

        // The cast binds at runtime because cta is dynamic; a null lookup result leaves NumCta
        // null.
        NumCta = (string)cta["NumCta"]?.Value;
        this.SaldoIni = SaldoIni;
        this.Debe = Debe;
        this.Haber = Haber;
        this.SaldoFin = SaldoFin;
    }
}
