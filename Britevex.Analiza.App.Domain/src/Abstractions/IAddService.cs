/*
 * Contract for querying issued, received and cancelled documents by date range and voucher type,
 * plus checking SAAC and getting or setting the current company.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Models;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IAddService
    {
        Task<DocsResponse> GetEmitidosAsync(
            DateTime start
            , DateTime end
            , string tipoComprobante);

        Task<DocsResponse> GetRecibidosAsync(
            DateTime start
            , DateTime end
            , string tipoComprobante);

        Task<DocsResponse> GetCanceladosEmitidosAsync(
            DateTime start
            , DateTime end
            , string tipoComprobante);

        Task<DocsResponse> GetCanceladosRecibidosAsync(
            DateTime start
            , DateTime end
            , string tipoComprobante);
        /// <summary>
        /// The availability check is returned asynchronously as a bool.
        /// </summary>
        Task<bool> SaciExist();
        Task<DtoAddCompany> GetCompany();

        Task<List<DtoAddCompany>> GetCompanies();
        /// <summary>
        /// Sets the company, and the contract returns no result to confirm it.
        /// </summary>
        void SetCompany(DtoAddCompany company);
    }
}
