/*
 * Reconciles one ADD company's CFDIs of a period between the datalake and ADD, keeps the result in
 * the local database and carries the differences across (download into ADD, upload to the cloud).
 * The ADD company is set first with SetAddCompany.
 */
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Models;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ISynchronizationService
    {
        bool ExistsAdd();
        Task<List<DtoAddCompany>> GetCompanies();
        void SetAddCompany(DtoAddCompany company);
        Task<bool> SynchronizeCompaniesAsync(List<DtoAddCompany> companies);

        /// <param name="checkAdd">Marks the run as automatic.</param>
        /// <param name="rfc">Company RFC for the datalake queries.</param>
        /// <param name="jobId">Portal job the run belongs to; a run already stored for it is resumed.</param>
        Task<Sincronizacion?> SynchronizeAsync(
            DateTime start,
            DateTime end,
            bool checkAdd = false,
            string? rfc = null,
            string? jobId = null,
            bool dbOnly = false);

        Task<List<SincronizacionSummary>> GetSincronizacionSummaryAsync(int mes, int anio);
        Task<SincronizacionSummary> GetLastSincronizacionSummary();
        Task<SincronizacionSummary> GetSincronizacionSummaryByIdAsync(int sincronizacionId);
        Task<List<SincronizacionDocs>?> GetSincronizacionDocsAsync(int sincronizacionId, TipoComprobante tipoComprobante);
        Task<bool> UpdateDiferences(int sincronizacionId, CancellationToken cancellationToken = default);

        Task<AddSynchronizationResponse?> SendSynchronizationAsync(SincronizacionSummary summary, string? tenantRfc = null, string? licenseId = null);

        Task<(bool success, bool vigente)> UpdateAddFileAsync(DtoSynchronizationDifference difference, string? knownGuid = null);

        Task BulkUpdateDifferencesAsync(List<DtoSyncResult> results);

        Task<DtoCancelStatusResult> UpdateCancelStatusAsync(
            int sincronizacionId,
            string guidEmpresa,
            string rfcEmpresa,
            DateTime? startDate = null,
            DateTime? endDate = null);

        Task<UploadSyncResult> UploadToCloudAsync(
            int sincronizacionId,
            string guidEmpresa,
            string tenantRfc,
            string licenseId,
            Dictionary<string, string> existingUuidToGuidMap = null,
            Func<List<string>, string, Task> onBatchUploaded = null);
    }
}
