/*
 * Gathers the shared settings the rest of the program reads: configuration keys, environment
 * codes, named operations and their relative service routes, job and queue names, and tuning
 * values for synchronization and for the póliza outbox and transport. Everything here is a
 * compile-time const except the backoff array. Const values are copied into callers when those
 * callers are built, so changing one means rebuilding them. Most operation names have a matching
 * route, such as CFDI_UPLOAD_OPERATION_NAME with CFDI_UPLOAD_OPERATION_URI.
 */
namespace Britevex.Analiza.App.Domain;
public class Constants
{
    #region Scheduler settings
    /// <summary>
    /// These two are job identifiers, not configuration keys; the SchedulerOptions entries that
    /// follow are the keys.
    /// </summary>
    public const string SCHEDULER_JOB_NAME = "ScannerFiles";
    public const string SYNCHRONIZATION_JOB_NAME = "AutoSynchronization";
    /// <summary>
    /// The colon is the .NET configuration path separator, so each of these keys reads a value
    /// nested inside a SchedulerOptions section, for example its Enabled entry.
    /// </summary>
    public const string SCHEDULER_OPTIONS_ENABLED = "SchedulerOptions:Enabled";
    public const string SCHEDULER_OPTIONS_SCAN_PATH_INPUT = "SchedulerOptions:ScanPathInput";
    public const string SCHEDULER_OPTIONS_SCAN_PATH_PROCESSING = "SchedulerOptions:ScanPathProcessing";
    public const string SCHEDULER_OPTIONS_SCAN_PATH_OUTPUT = "SchedulerOptions:ScanPathOutput";
    /// <summary>
    /// This holds the key under which a cron expression is read, not the expression itself; the
    /// only fixed cron expression in this class is POLIZA_SWEEP_JOB_CRON.
    /// </summary>
    public const string SCHEDULER_OPTIONS_CRON = "SchedulerOptions:Cron";
    public const string SCHEDULER_OPTIONS_EXISTS_XML_EN_LINEA = "SchedulerOptions:ExistsXmlEnLinea";
    public const string SCHEDULER_OPTIONS_COMPANIES_XML_EN_LINEA = "SchedulerOptions:CompaniesXmlEnLinea";
    public const string SCHEDULER_OPTIONS_ENABLED_SCAN_XML_EN_LINEA = "SchedulerOptions:EnabledScanXmlEnLinea";
    #endregion

    #region Settings names and environments
    /// <summary>
    /// These are plain section names without a colon, unlike the SchedulerOptions keys above.
    /// </summary>
    public const string ANALIZA_OPTIONS_NAME = "ApiAnalizaOptions";
    public const string AUTH_CONFIG_NAME = "AuthConfig";

    public const string DEV_ENVIRONMENT = "DEV";
    public const string PROD_ENVIRONMENT = "PROD";
    public const string SQA_ENVIRONMENT = "SQA";
    public const string SEC_ENVIRONMENT = "SEC";

    public const string API_URL_BASE_NAME = "ApiUrlBase";
    public const string API_SEC_URI_NAME = "ApiSecUri";

    /// <summary>
    /// Each name has a route constant below with the same stem, for example
    /// ANEXO24_UPLOAD_OPERATION_NAME and ANEXO24_UPLOAD_OPERATION_URI; MASTER_PORTAL_COMPANIES_NAME
    /// is the only one without such a route.
    /// </summary>
    public const string ANEXO24_UPLOAD_OPERATION_NAME = "Anexo24UploadOperation";
    public const string ANEXO24_FILES_OPERATION_NAME = "Anexo24FilesOperation";
    public const string CFDI_UPLOAD_OPERATION_NAME = "CfdiUploadOperation";
    public const string CFDI_FILES_OPERATION_NAME = "CfdiFilesOperation";
    public const string GET_GLOBAL_INDICATOR_OPERATION_NAME = "GetGlobalIndicatorOperation";
    public const string GET_PERSONAL_INDICATOR_OPERATION_NAME = "GetPersonalIndicatorOperation";
    public const string CREATE_PERSONAL_INDICATOR_OPERATION_NAME = "CreatePersonalIndicatorOperation";
    public const string GET_COMPANIES_OPERATION_NAME = "GetCompaniesOperation";
    public const string ADD_SYNCHRONIZATION_OPERATION_NAME = "AddSynchronizationOperation";
    public const string MASTER_PORTAL_COMPANIES_NAME = "MasterPortalCompanies";

    /// <summary>
    /// These routes have no leading slash, so under standard URI resolution they are appended to a
    /// base address that ends in a slash and keep its path.
    /// </summary>
    public const string ANEXO24_UPLOAD_OPERATION_URI = "api/v1/anexo24/upload";
    public const string ANEXO24_FILES_OPERATION_URI = "api/v1/anexo24/files";
    public const string CFDI_UPLOAD_OPERATION_URI = "api/v1/cfdi/upload";
    public const string CFDI_FILES_OPERATION_URI = "api/v1/cfdi/files";
    public const string GET_GLOBAL_INDICATOR_OPERATION_URI = "api/v1/indicador/globales";
    public const string GET_PERSONAL_INDICATOR_OPERATION_URI = "api/v1/indicador/personales";
    public const string CREATE_PERSONAL_INDICATOR_OPERATION_URI = "api/v1/indicador/personal";
    public const string ADD_SYNCHRONIZATION_OPERATION_URI = "api/v1/add/synchronization";
    public const string GET_COMPANIES_OPERATION_URI = "api/v1/master/companies";

    public const string CLIENT_ID_NAME = "ClientId";
    public const string CLIENT_SECRET_NAME = "ClientSecret";
    public const string AUTHORITY_SIGN_UP_SIGN_IN_ENDPOINT_NAME = "AuthoritySignUpSignInEnpoint";
    public const string GET_TOKEN_ENDPOINT_NAME = "GetTokenEnpoint";
    public const string REDIRECT_URL_NAME = "RedirectUrl";
    public const string RECOVERY_PASSWORD_ENDPOINT_NAME = "RecoveryPasswordEndpoint";
    public const string END_SESSION_ENDPOINT_NAME = "EndSessionEndpoint";

    /// <summary>
    /// This names a setting rather than holding a wait time, whereas ERRORS_DIRECTORY_NAME on the
    /// next line is itself a folder name.
    /// </summary>
    public const string WAIT_UPLOAD_MILLISECONDS = "WaitUploadMilliseconds";
    public const string ERRORS_DIRECTORY_NAME = "Erroneos";

    public const string QUEUE_CRITICAL = "critical";
    public const string QUEUE_SYNC = "sync";

    // COMPANIES SYNCHRONIZATION JOB
    public const string COMPANIES_SYNC_JOB_NAME = "CompanySynchronization";
    public const string COMPANIES_SYNCHRONIZATION_OPERATION_URI = "api/v1/Add/companies-synchronization";

    // SYNC JOBS OPERATIONS URIS
    public const string SYNC_JOBS_GET_PENDING_URI = "api/v1/sync-jobs/get-pending-sync-jobs";
    public const string SYNC_JOBS_ADD_DIFFERENCES_URI = "api/v1/sync-jobs/add-differences";
    public const string SYNC_JOBS_UPDATE_STATUS_URI = "api/v1/sync-jobs/update-status";
    public const string SYNC_JOBS_UPDATE_PROGRESS_URI = "api/v1/sync-jobs/update-differences-progress";
    public const string SYNC_JOBS_UPDATE_ADD_STATS_URI = "api/v1/sync-jobs/update-add-statistics";
    public const string SYNC_JOBS_GET_BY_ID_URI = "api/v1/sync-jobs/get-sync-job";
    public const string SYNC_JOBS_SUMMARY_VERIFICATION_URI = "api/v1/sync-jobs/summary-verification";

    public const string COMPANIES_SYNCHRONIZATION_OPERATION_NAME = "CompaniesSynchronizationOperation";
    /// <summary>
    /// An interval of 60 minutes comes to 24 companies synchronization runs a day.
    /// </summary>
    public const int COMPANIES_SYNC_JOB_INTERVAL_MINUTES = 60;
    public const bool COMPANIES_SYNC_JOB_ENABLED = true;

    // PENDING SYNC JOBS WORKER
    public const string PENDING_SYNC_JOBS_WORKER_NAME = "PendingSyncJobsWorker";
    /// <summary>
    /// A 30-second interval means 120 checks for pending sync jobs per hour.
    /// </summary>
    public const int PENDING_SYNC_JOBS_WORKER_INTERVAL_SECONDS = 30;

    // POLIZA SWEEP JOB
    public const string POLIZA_SWEEP_JOB_NAME = "PolizaSweep";
    /// <summary>
    /// In this five-field cron expression, minute 0 of every hour divisible by two fires, so 00:00,
    /// 02:00 and so on through 22:00, which is twelve runs a day.
    /// </summary>
    public const string POLIZA_SWEEP_JOB_CRON = "0 */2 * * *"; // cada 2 horas

    // SYNC OPTIMIZATION SETTINGS
    public const int SYNC_PROGRESS_REPORT_INTERVAL_SECONDS = 60; // Reportar progreso cada 60 segundos
    /// <summary>
    /// There are two separate thresholds, one measured in elapsed seconds and one in processed
    /// files.
    /// </summary>
    public const int SYNC_PROGRESS_REPORT_BATCH_SIZE = 50;       // Reportar progreso cada 50 archivos procesados

    // SYNC PARALLELISM CONFIGURATION
    public const int SYNC_JIT_CHUNKS_PARALLELISM = 5;            // Chunks procesados en paralelo
    /// <summary>
    /// These fixed values cover the same three settings as SyncPerformanceProfile; its Medium
    /// profile also runs 5 chunks in parallel, but with chunks of 10 files.
    /// </summary>
    public const int SYNC_JIT_CHUNK_SIZE = 25;                   // Archivos por chunk
    public const int SYNC_JIT_S3_DOWNLOADS_PARALLELISM = 1;      // Descargas de S3 en paralelo

    // UPLOAD SYNCHRONIZATION SETTINGS
    public const bool UPLOAD_SYNC_ENABLED = true;                // Feature flag para upload sync
    /// <summary>
    /// An upload chunk of 100 files is four times SYNC_JIT_CHUNK_SIZE.
    /// </summary>
    public const int UPLOAD_SYNC_CHUNK_SIZE = 100;               // Archivos por chunk en upload sync
    public const int UPLOAD_SYNC_TIMEOUT_MINUTES = 5;            // Timeout para operaciones de upload sync
    public const string UPLOAD_SYNC_LOG_PREFIX = "[UPLOAD_SYNC]";// Prefijo para logs de upload sync

    // UPLOAD SYNC OPTIMIZATION: Aggregation settings
    public const bool UPLOAD_SYNC_AGGREGATION_ENABLED = true;    // Feature flag para agregacion JIT
    /// <summary>
    /// An aggregation target of 1,000 invoices equals ten upload chunks of 100; the ZIP limit below
    /// is given in megabytes.
    /// </summary>
    public const int UPLOAD_SYNC_AGGREGATION_TARGET_SIZE = 1_000;// Meta de facturas por grupo agregado
    public const int UPLOAD_SYNC_AGGREGATION_PARALLEL_DOWNLOADS = 5; // Descargas S3 en paralelo
    public const int UPLOAD_SYNC_MAX_ZIP_SIZE_MB = 300;           // Tamaño máximo de ZIP (300MB)

    // ADD INCOMPATIBLE MESSAGES
    public const string SYNC_ADD_TO_ANALIZA_NOT_AVAILABLE = "No es posible sincronizar de ADD a Anticipa. Estamos trabajando para mejorar esta funcionalidad.";

    // PÓLIZAS
    public const string EPHEMERAL_ENV_HEADER_NAME = "X-Env";
    /// <summary>
    /// This is the value that pairs with the header name above; the two are meant to be sent
    /// together.
    /// </summary>
    public const string EPHEMERAL_ENV_HEADER_VALUE = "syncloop";
    /// <summary>
    /// Unlike the routes above, these begin with a slash, so under standard URI resolution they
    /// replace any path the base address carries instead of being appended to it.
    /// </summary>
    public const string POLIZAS_BATCH_OPERATION_URI = "/api/v1/polizas";
    public const string POLIZAS_COMPANIES_LINKED_URI = "/api/v1/polizas/companies-linked";
    public const string POLIZA_OUTBOX_DRAINER_JOB_NAME = "PolizaOutboxDrainer";

    // PÓLIZAS — Política de reintentos del outbox (backoff en escalera)
    public const int POLIZA_OUTBOX_MAX_PER_RUN = 4;
    /// <summary>
    /// At most four outbox entries are handled per run and eight attempts are allowed per entry.
    /// </summary>
    public const int POLIZA_OUTBOX_MAX_ATTEMPTS = 8;
    public const int POLIZA_OUTBOX_STALE_INPROGRESS_MINUTES = 10;    // Tiempo tras el cual un InProgress se considera abandonado
    /// <summary>
    /// The ladder has eight steps, as many as POLIZA_OUTBOX_MAX_ATTEMPTS, and its delays add up to
    /// 0+1+2+5+10+15+30+30 = 93 minutes. It is static readonly because C# does not allow const
    /// arrays.
    /// </summary>
    public static readonly int[] POLIZA_OUTBOX_BACKOFF_MINUTES = { 0, 1, 2, 5, 10, 15, 30, 30 };

    // PÓLIZAS — Transporte
    public const int POLIZA_TRANSPORT_RETRY_COUNT = 3;
    public const int POLIZA_TRANSPORT_BREAKER_FAILURES = 5;         // 5 fallos consecutivos
    public const int POLIZA_TRANSPORT_BREAKER_DURATION_SECONDS = 30;// 30s abierto antes de Half-Open
    public const int POLIZA_TRANSPORT_TIMEOUT_SECONDS = 100;        // POST /polizas por intento
    public const int POLIZA_ADD_RETRY_COUNT = 3;                     // intentos para conexión a ADD

    // PÓLIZAS — Envío a ADD
        public const int POLIZA_ADD_DATAS_CHUNK_SIZE = 100;             // tamaño del chunk de asientos enviado a ADD

    // PÓLIZAS — Lectura paginada de pólizas
        public const int POLIZA_ADD_CON_POLIZA_PAGE_SIZE = 5000;        // tamaño de página
    /// <summary>
    /// A page of 5,000 entries makes fifty chunks of 100 when sent on in
    /// POLIZA_ADD_DATAS_CHUNK_SIZE pieces.
    /// </summary>
    public const int POLIZA_ADD_CON_POLIZA_MAX_PAGES = 40;          // cap defensivo: 40 × 5000 = 200k asientos por serie
    #endregion
}
