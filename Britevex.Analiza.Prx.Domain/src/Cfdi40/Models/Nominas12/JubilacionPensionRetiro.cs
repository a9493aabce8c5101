/*
 * Reads five monetary amounts from a dynamically indexed node into decimal properties, parsing
 * with invariant culture so that '.' is the decimal mark; a null node leaves the nullable amounts
 * null and the other two at zero.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12
{
    public class JubilacionPensionRetiro
	{
		#region Propiedades...

		public decimal? TotalUnaExhibicion { get; set; }
		public decimal? TotalParcialidad { get; set; }
		public decimal? MontoDiario { get; set; }

		public decimal IngresoAcumulable { get; set; }
		public decimal IngresoNoAcumulable { get; set; }

		#endregion

		#region Constructor...

		public JubilacionPensionRetiro(dynamic nodoJubilacionPensionRetiro)
		{
			if (nodoJubilacionPensionRetiro == null) {
				return;
			}

			// A missing attribute falls back to "0", and text that fails to parse also yields 0,
			// so these three are never null once a node is given; "1,234.50" parses to 1234.50.
			decimal.TryParse((nodoJubilacionPensionRetiro["TotalUnaExhibicion"]?.Value ?? "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal totalUnaExhibicion); TotalUnaExhibicion = totalUnaExhibicion;
			decimal.TryParse((nodoJubilacionPensionRetiro["TotalParcialidad"]?.Value ?? "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal totalParcialidad); TotalParcialidad = totalParcialidad;
			decimal.TryParse((nodoJubilacionPensionRetiro["MontoDiario"]?.Value ?? "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal montoDiario); MontoDiario = montoDiario;

			// These two have no fallback and rely on the attributes being present, while
			// unparsable text still yields 0.
			decimal.TryParse(nodoJubilacionPensionRetiro["IngresoAcumulable"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ingresoAcumulable); IngresoAcumulable = ingresoAcumulable;
			decimal.TryParse(nodoJubilacionPensionRetiro["IngresoNoAcumulable"].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ingresoNoAcumulable); IngresoNoAcumulable = ingresoNoAcumulable;
		}

		#endregion
	}
}
