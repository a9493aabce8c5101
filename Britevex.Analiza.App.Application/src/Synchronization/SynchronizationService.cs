/*
 * Provides the shared state and helpers of the synchronization service, along with its summary
 * queries. The injected clients cover ADD, Datalake, the Analiza API, the unit of work, login
 * identity, document creation and presigned downloads; the other partial files use them.
 * GetDocsAsync turns each system query into one SincronizacionDetalle per comprobante type.
 * CreateSyncAsync either returns the run already stored for a jobId or inserts a new one. The
 * summary methods read SincronizacionSummary rows and attach their differences from
 * SincronizacionDocs.
 */
using Britevex.Analiza.App.Application.Specifications.Synchronization;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Text.Json;
using System.Threading;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService
{
    private readonly ILogger<SynchronizationService> _logger;
    private readonly IAddService _addService;
    private readonly IBritevexDatalakeApiClient _britevexDatalakeApiClient;
    private readonly IBritevexAnalizaApiClient _britevexAnalizaApiClient;
    private readonly IUnitOfWorkAnaliza _uowAnaliza;
    private readonly ILoginUser _loginUser;
    private readonly IAddDocumentService _addDocumentService;
    private readonly IS3Downloader _s3Downloader;
    private readonly IZipAggregationService _zipAggregationService;

    /// <summary>
    /// This field stays null until SetAddCompany is called; each method that reads it checks for
    /// null first.
    /// </summary>
    private DtoAddCompany _dtoAddcompany;

    // Tipos de comprobante que se concilian: Ingresos, Egresos, Pagos y Nóminas
    private static readonly List<string> TiposComprobantes = new() { "I", "E", "P", "N" };

    public SynchronizationService(
        IAddService addService
        , IBritevexDatalakeApiClient britevexDatalakeApiClient
        , IBritevexAnalizaApiClient britevexAnalizaApiClient
        , IUnitOfWorkAnaliza unitOfWorkAnaliza
        , IAddDocumentService addDocumentService
        , IS3Downloader s3Downloader
        , ILoginUser loginUser
        , ILogger<SynchronizationService> logger
        , IZipAggregationService zipAggregationService
        )
    {
        _addService = addService;
        _britevexDatalakeApiClient = britevexDatalakeApiClient;
        _britevexAnalizaApiClient = britevexAnalizaApiClient;
        _uowAnaliza = unitOfWorkAnaliza;
        _addDocumentService = addDocumentService;
        _s3Downloader = s3Downloader;
        _loginUser = loginUser;
        _logger = logger;
        _zipAggregationService = zipAggregationService;
    }
    /// <summary>
    /// getEmitidosFunc receives one comprobante type code at a time. The name is historical:
    /// callers also pass functions for received and cancelled documents.
    /// </summary>
    private async Task<List<SincronizacionDetalle>> GetDocsAsync(
    DateTime start,
    DateTime end,
    Sincronizacion sincronizacion,
    Func<string, Task<DocsResponse>> getEmitidosFunc,
    string sistema,
    bool esEmitido,
    bool esVigente = true)
    {
        var syncDetails = new List<SincronizacionDetalle>();

        foreach (var tipoComprobante in TiposComprobantes)
        {
            // The types are queried one after another in the fixed order I, E, P, N.
            var docsResponse = await getEmitidosFunc(tipoComprobante);

            // A null response adds no detail for that type, so the result can have fewer than four
            // entries.
            if (docsResponse != null)
            {
                // 🔍 DIAGNOSTICO: Analizar qué vigentes tienen NoCertificado
                var documents = docsResponse.Documents;
                // This block only logs, and only for Datalake. It splits the documents into those
                // with a real certificate number and those with a blank or "METADATA-ONLY" one.
                if (sistema == "DATALAKE" && documents != null && documents.Any())
                {
                    var vigentesConCert = documents.Count(d => !string.IsNullOrWhiteSpace(d.NoCertificado) && d.NoCertificado != "METADATA-ONLY");
                    var vigentesSinCert = documents.Count(d => string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY");
                    var vigentesConXml = documents.Count(d => !string.IsNullOrEmpty(d.NoCertificado));

                    if (vigentesConCert > 0 || vigentesSinCert > 0)
                    {
                        _logger.LogInformation($"[SYNC_SAVE] ========== GUARDANDO DOCS DATALAKE ==========");
                        _logger.LogInformation($"[SYNC_SAVE] Sistema: {sistema}, TipoComp: {tipoComprobante}, Vigente: {esVigente}, Emitido: {esEmitido}");
                        _logger.LogInformation($"[SYNC_SAVE] Total documentos: {documents.Count}");
                        _logger.LogInformation($"[SYNC_SAVE] Con certificado REAL (tiene XML): {vigentesConCert}");
                        _logger.LogInformation($"[SYNC_SAVE] SIN certificado (METADATA-ONLY, sin XML): {vigentesSinCert}");

                        if (vigentesSinCert > 0)
                        {
                            _logger.LogInformation($"[SYNC_SAVE] Primeros 3 SIN certificado (solo metadata) a guardar:");
                            foreach (var doc in documents.Where(d => string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY").Take(3))
                            {
                                _logger.LogInformation($"[SYNC_SAVE]   - UUID: {doc.TfdUuid}, Vigente: {doc.Vigente}, NoCert: {doc.NoCertificado ?? "NULL"}");
                            }
                        }
                    }
                }

                // Only the column that matches the type gets TotalRecords; for example, type "E"
                // with TotalRecords 12 gives Egresos 12 and zero in the other three columns. The
                // document list comes from Documents, so its length need not equal TotalRecords.
                var details = new SincronizacionDetalle
                {
                    Sincronizacion = sincronizacion,
                    EsEmitido = esEmitido,
                    EsVigente = esVigente,
                    Ingresos = tipoComprobante == "I" ? docsResponse.TotalRecords : 0,
                    Egresos = tipoComprobante == "E" ? docsResponse.TotalRecords : 0,
                    Pagos = tipoComprobante == "P" ? docsResponse.TotalRecords : 0,
                    Nominas = tipoComprobante == "N" ? docsResponse.TotalRecords : 0,
                    Sistema = sistema,
                    CreateAt = DateTime.Now,
                    SincronizacionDocs = documents?.Select(doc => new SincronizacionDocs
                    {
                        TfdUuid = doc.TfdUuid,
                        Fecha = doc.Fecha,
                        RfcEmisor = doc.RfcEmisor,
                        RazonSocialEmisor = doc.RazonSocialEmisor,
                        RfcReceptor = doc.RfcReceptor,
                        RazonSocialReceptor = doc.RazonSocialReceptor,
                        TipoComprobante = doc.TipoComprobante,
                        Vigente = doc.Vigente,
                        NoCertificado = doc.NoCertificado,
                        Sistema = sistema,
                        Total = doc.Total,
                        GuidDocument = doc.GuidDocument,
                        GuidCompany = doc.GuidCompany,
                        IdArchivoCargado = Guid.Empty.ToString()
                    }).ToList() ?? new List<SincronizacionDocs>()
                };

                // Each detail carries its child SincronizacionDocs, so inserting the details also
                // carries their documents.
                syncDetails.Add(details);
            }
        }

        return syncDetails;
    }

    /// <summary>
    /// With a jobId, a run already stored for it is returned before any call to ADD. Its cursor is
    /// only logged here.
    /// </summary>
    private async Task<Sincronizacion> CreateSyncAsync(DateTime start, DateTime end, bool esAutomatica, string? datalakeRfc = null, string? jobId = null)
    {
        // 🛡️ MEJORA: Verificar si ya existe antes de pedir token/empresa (si queremos que sea idempotente y rápido)
        // Pero ojo: GetCompany podria ser necesario para crear nueva, solo verificamos antes si es reintento.
        if (!string.IsNullOrEmpty(jobId))
        {
            var spec = new SynchronizationByJobIdSpecification(jobId);
            var syncExistente = (await _uowAnaliza.SincronizacionRepository.GetAllWithSpec(spec)).FirstOrDefault();
            if (syncExistente != null)
            {
                _logger.LogInformation($"[CREATE_SYNC] ✅ Sincronización existente encontrada para JobId {jobId}. ID Local: {syncExistente.Id}, Cursor: {syncExistente.LastProcessedCursorId ?? 0}");
                return syncExistente;
            }
        }

        // A new run needs the ADD company; if none is returned, the method returns null and
        // SynchronizeAsync stops.
        var company = await _addService.GetCompany();
        if (company == null) return null;
        
        var addCompanyGuid = company.CompanyGuid; // GUID real de la empresa en Datalake
        // A job-supplied RFC overrides the ADD company's RFC and becomes the run's Tenant.
        var rfcParaDatalake = datalakeRfc ?? company.Rfc; // RFC nuevo desde job; sin job, el de la empresa ADD

        // ⚠️ IMPORTANTE: Garantizar que siempre usamos el GUID específico de esta empresa
        _logger.LogInformation($"[CREATE_SYNC] Configurando empresa para Datalake");
        _logger.LogInformation($"[CREATE_SYNC] Datalake Company GUID: {addCompanyGuid}");
        _logger.LogInformation($"[CREATE_SYNC] Datalake RFC: {rfcParaDatalake}");
        _logger.LogInformation($"[CREATE_SYNC] Origen RFC: {(datalakeRfc != null ? "Job" : "Empresa ADD")}");

        // Obtener LicenseId evitando NullReferenceException con operadores nulos
        var licenseId = string.IsNullOrEmpty(_loginUser.IdentidadBritevex?.LicenseId)
            ? _loginUser.SelectedCompany?.LicenseId ?? string.Empty
            : _loginUser.IdentidadBritevex.LicenseId;
        // The license comes from the Britevex identity when that value is non-empty. Otherwise it
        // comes from the selected company, or it is an empty string when neither is present.
        _logger.LogInformation($"[CREATE_SYNC] LicenseId obtenido: {licenseId}");

        // Month and Year are taken from start alone; a range starting in March and ending in April
        // is stored as Month 3. The jobId is kept in IdSincronizacionAnaliza so later calls can
        // find this run.
        return await _uowAnaliza.SincronizacionRepository.AddAsync(new()
        {
            IdSincronizacionAnaliza = jobId,  // 🔧 GUARDAR jobId en IdSincronizacionAnaliza
            CompanyGuid = addCompanyGuid,
            IdentidadBritevex = _loginUser.IdentidadBritevex?.IdentityId.ToString() ?? string.Empty,
            LicenseId = licenseId,
            Tenant = rfcParaDatalake,
            Start = start,
            End = end,
            Month = start.Month,
            Year = start.Year,
            EsAutomatica = esAutomatica,
            Sincronizado = false,
        });
    }
    /// <summary>
    /// OBTENER SINCRONIZACIÓN SUMMARY
    /// </summary>
    public async Task<List<SincronizacionSummary>> GetSincronizacionSummaryAsync(int mes, int anio)
    {
        var result = await _uowAnaliza.SincronizacionSummaryRepository.GetAllWithSpec(
            new SynchronizationSummarySpecification(mes, anio));

        // Returns null rather than an empty list when the repository result is null.
        if (result == null)
        {
            _logger.LogWarning($"No se encontró la sincronización para el mes {mes} y año {anio}");
            return null;
        }

        return result.ToList();
    }

    /// <summary>
    /// OBTENER ÚLTIMA SINCRONIZACIÓN SUMMARY
    /// </summary>
    public async Task<SincronizacionSummary> GetLastSincronizacionSummary()
    {
        // The outer catch logs and rethrows any failure. The inner catch turns only the "NULL at
        // ordinal" read error into a null result.
        try
        {
            _logger.LogInformation("Iniciando GetLastSincronizacionSummary");

            try
            {
                // Obtener todos y tomar el primero
                var result = await _uowAnaliza.SincronizacionSummaryRepository.GetAllWithSpec(
                    new SynchronizationSummarySpecification());

                // The specification has no month or year, so the result is its first row in
                // whatever order it defines.
                if (result == null)
                {
                    _logger.LogWarning("No se encontraron sincronizaciones");
                    return null;
                }

                // Registrar que se encontraron datos válidos
                _logger.LogInformation($"Se encontraron {result.Count} sincronizaciones");

                // Tomar el primer resultado
                var sincronizacion = result.FirstOrDefault();
                // Differences are attached only when a row exists; an empty result returns null
                // from FirstOrDefault.
                if (sincronizacion != null)
                {
                    _logger.LogInformation($"Sincronización encontrada - ID: {sincronizacion.SincronizacionId}, Año: {sincronizacion.Year}, Mes: {sincronizacion.Month}, CompanyGuid: {sincronizacion.CompanyGuid}, AddCompanyGuid: {sincronizacion.AddCompanyGuid ?? "NULL"}");
                    sincronizacion.Diferences = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(
                        sincronizacion.SincronizacionId);
                }

                return sincronizacion;
            }
            catch (System.InvalidOperationException ex) when (ex.Message.Contains("NULL at ordinal"))
            {
                // Only an InvalidOperationException whose message contains "NULL at ordinal" is
                // caught here. Any other exception passes to the outer catch and is rethrown.
                _logger.LogError(ex, "Error de valores NULL en la base de datos. Columna con valor NULL siendo accedida como no-nullable: {Message}", ex.Message);
                _logger.LogInformation("Este error podría estar relacionado con valores NULL en campos no-nullables como Month o Year, o con el campo AddCompanyGuid");
                return null;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error general en GetLastSincronizacionSummary: {Message}", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// OBTENER SINCRONIZACIÓN SUMMARY POR ID
    /// </summary>
    public async Task<SincronizacionSummary> GetSincronizacionSummaryByIdAsync(int sincronizacionId)
    {
        try
        {
            _logger.LogInformation($"[GET_SUMMARY_BY_ID] Buscando summary para SincronizacionId: {sincronizacionId}");

            // A missing id returns null. When the summary exists, its differences are loaded
            // before it is returned.
            var summary = await _uowAnaliza.SincronizacionSummaryRepository.GetByIdAsync(sincronizacionId);

            if (summary == null)
            {
                _logger.LogWarning($"[GET_SUMMARY_BY_ID] No se encontró summary para SincronizacionId: {sincronizacionId}");
                return null;
            }

            _logger.LogInformation($"[GET_SUMMARY_BY_ID] Summary encontrado - ID: {summary.SincronizacionId}, Año: {summary.Year}, Mes: {summary.Month}");

            // Cargar las diferencias para esta sincronización
            summary.Diferences = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(summary.SincronizacionId);

            _logger.LogInformation($"[GET_SUMMARY_BY_ID] Diferencias cargadas: {summary.Diferences?.Count ?? 0}");

            return summary;
        }
        catch (Exception ex)
        {
            // The error is logged and rethrown unchanged, so callers still see the failure.
            _logger.LogError(ex, "[GET_SUMMARY_BY_ID] Error al obtener summary por ID: {Message}", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// ACTUALIZAR DIFERENCIAS EN SINCRONIZACIÓN SUMMARY
    /// </summary>
    public async Task<bool> UpdateDiferences(int sincronizacionId, CancellationToken cancellationToken)
    {
        _logger.LogInformation($"[UPDATE_DIFERENCIAS] 🔄 LLAMANDO a UpdateDiferencesAsync para sincronizacionId: {sincronizacionId}");
        // The update is done entirely by the repository. The cancellation token is passed through,
        // and its boolean result is returned as is.
        bool result = await _uowAnaliza.SincronizacionDocsRepository.UpdateDiferencesAsync(sincronizacionId, cancellationToken);
        _logger.LogInformation($"[UPDATE_DIFERENCIAS] ✅ UpdateDiferencesAsync completado. Resultado: {result}");
        return result;
    }
}
