/*
 * Contract for datalake queries: totals of vouchers, of PUE and per voucher type, and issued,
 * received or cancelled documents by date range. The RFC and license id are set first through the
 * two setters and then apply to later PUE queries.
 */
using Britevex.Analiza.App.Domain.Models;
using System;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface IBritevexDatalakeApiClient
{
    /// <summary>
    /// Sets the company RFC applied to PUE totals queries (X-Tax-Tenant-Id).
    /// </summary>
    void SetDatalakeCompanyRfc(string rfc);

    /// <summary>
    /// Sets the license ID applied to PUE totals queries (X-License-Id).
    /// </summary>
    void SetDatalakeLicenseId(string licenseId);

    Task<int> GetComprobantesTotalesAsync();

    /// <summary>
    /// Returns a count paired with a decimal amount.
    /// </summary>
    Task<Tuple<int, decimal>> GetPueTotalesAsync();

    Task<Tuple<int, decimal>> GetTipoComprobanteTotalesAsync(string tipoCompropante);

	Task<DocsResponse> GetEmitidosXTipoComprobanteAsync(DateTime start, DateTime end, string tipoComprobante);

	Task<DocsResponse> GetRecibidosXTipoComprobanteAsync(DateTime start, DateTime end, string tipoComprobante);
	Task<DocsResponse> GetCanceladosXTipoComprobanteAsync(DateTime start, DateTime end, string tipoComprobante, bool emitidos = true);
}
