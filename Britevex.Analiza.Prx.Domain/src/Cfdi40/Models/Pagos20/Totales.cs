/*
 * Builds a read-only set of payment totals from a dynamic node by parsing each named attribute of
 * its "pago20:Totales" child into a nullable decimal. All values are set once in the constructor,
 * and every setter is private.
 */
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20
{
    public class Totales
    {
        /// <summary>
        /// Expects nodoPagos to return the child node, or null, when indexed by name.
        /// </summary>
        public Totales(dynamic nodoPagos)
        {
            dynamic nodoTotalesPago = nodoPagos["pago20:Totales"];

            // When the child node is absent, the constructor stops early and every property keeps
            // its default of null. This lets callers tell a missing totals node apart from totals
            // of zero.
            if (nodoTotalesPago == null)
                return;

            // Reused for every attribute. Each TryParse overwrites it, even with 0 on failure, so
            // an earlier value never leaks into the next property.
            decimal tempDecimal;

            // A missing attribute falls back to "0", and text that fails to parse also gives 0
            // because the return value is ignored. Invariant culture reads "1,234.50" as 1234.50
            // on any machine locale.
            decimal.TryParse(nodoTotalesPago["TotalRetencionesIVA"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalRetencionesIVA = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalRetencionesISR"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalRetencionesISR = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalRetencionesIEPS"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalRetencionesIEPS = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosBaseIVA16"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosBaseIVA16 = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosImpuestoIVA16"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosImpuestoIVA16 = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosBaseIVA8"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosBaseIVA8 = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosImpuestoIVA8"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosImpuestoIVA8 = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosBaseIVA0"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosBaseIVA0 = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosImpuestoIVA0"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosImpuestoIVA0 = tempDecimal;

            decimal.TryParse(nodoTotalesPago["TotalTrasladosBaseIVAExento"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.TotalTrasladosBaseIVAExento = tempDecimal;

            decimal.TryParse(nodoTotalesPago["MontoTotalPagos"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out tempDecimal);
            this.MontoTotalPagos = tempDecimal;
        }

        /// <summary>
        /// Like every property here, this is null only when the totals node was missing. Otherwise
        /// it holds the parsed amount or 0.
        /// </summary>
        public decimal? TotalRetencionesIVA { get; private set; }

        public decimal? TotalRetencionesISR { get; private set; }

        public decimal? TotalRetencionesIEPS { get; private set; }

        public decimal? TotalTrasladosBaseIVA16 { get; private set; }

        public decimal? TotalTrasladosImpuestoIVA16 { get; private set; }

        public decimal? TotalTrasladosBaseIVA8 { get; private set; }

        public decimal? TotalTrasladosImpuestoIVA8 { get; private set; }

        public decimal? TotalTrasladosBaseIVA0 { get; private set; }

        public decimal? TotalTrasladosImpuestoIVA0 { get; private set; }

        public decimal? TotalTrasladosBaseIVAExento { get; private set; }

        public decimal? MontoTotalPagos { get; private set; }
    }
}
