/*
 * Polls the cloud API for sync jobs that belong to the companies set up in the local ADD, ranks
 * them and dispatches them in one pass, with a guard against overlapping runs. ExecuteAsync
 * refreshes the token, gathers the local company GUIDs, fetches and deserializes the job list, and
 * orders it by status priority and then by creation time. A READY or IN_PROGRESS job must have its
 * company in the local ADD, or it is reported back as FAILED through UpdateJobStatusAsync. Each
 * cycle starts at most one sync job on a background task while CREATED jobs run one by one, and
 * the lock is released only after both finish.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Britevex.Analiza.App.Application.Synchronization
{
    public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
    {
        private readonly ILogger<PendingSyncJobsWorker> _logger;
        private readonly IBritevexAnalizaApiClient _apiClient;
        private readonly ISynchronizationService _syncService;
        private readonly ITokenService _tokenService;
        private readonly ILoginUser _loginUser;
        private readonly IBritevexDatalakeApiClient _datalakeClient;
        private readonly IAddCompaniesService _addCompaniesService;
        private readonly IUnitOfWorkAnaliza _uowAnaliza;
        private readonly IServiceProvider _serviceProvider;
        private readonly IDownloadJitClient _jitClient;
        private readonly ISyncThrottlingService _throttlingService;

        public PendingSyncJobsWorker(
            ILogger<PendingSyncJobsWorker> logger,
            IBritevexAnalizaApiClient apiClient,
            ISynchronizationService syncService,
            ITokenService tokenService,
            ILoginUser loginUser,
            IBritevexDatalakeApiClient datalakeClient,
            IAddCompaniesService addCompaniesService,
            IUnitOfWorkAnaliza uowAnaliza,
            IServiceProvider serviceProvider,
            IDownloadJitClient jitClient,
            ISyncThrottlingService throttlingService)
        {
            _logger = logger;
            _apiClient = apiClient;
            _syncService = syncService;
            _tokenService = tokenService;
            _loginUser = loginUser;
            _datalakeClient = datalakeClient;
            _addCompaniesService = addCompaniesService;
            _uowAnaliza = uowAnaliza;
            _serviceProvider = serviceProvider;
            _jitClient = jitClient;
            _throttlingService = throttlingService;
        }

        /// <summary>
        /// Valida que la empresa del job existe en el ADD local
        /// </summary>
        private async Task<bool> ValidateCompanyExistsInAddAsync(DtoSyncJob job)
        {
            // Reads the company list from ADD again on every call, so validating N jobs costs N
            // reads. A null or empty list, no exact case-sensitive match on the GUID, or any
            // exception (for example from a null CompanyInfo) is logged and returned as false,
            // meaning the company is absent.
            try
            {
                var localCompanies = await _addCompaniesService.GetCompaniesAsync();
                if (localCompanies == null || !localCompanies.Any())
                {
                    _logger.LogWarning("[VALIDATE_COMPANY] No se pudieron obtener empresas de ADD");
                    return false;
                }

                var companyExists = localCompanies.FirstOrDefault(c => c.CompanyGuid == job.CompanyInfo.AddCompanyGuid);
                if (companyExists == null)
                {
                    _logger.LogError($"[VALIDATE_COMPANY] Empresa '{job.CompanyInfo.CompanyName}' (GUID: {job.CompanyInfo.AddCompanyGuid}) no encontrada en ADD local");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "[VALIDATE_COMPANY] Error al validar empresa: " + ex.Message);
                return false;
            }
        }

        public async Task ExecuteAsync()
        {
            // A zero timeout makes the wait return at once, so a cycle that overlaps a running one
            // is skipped rather than queued. This return sits outside the try, so the finally
            // below never releases a lock that this call did not acquire.
            if (!await _processingLock.WaitAsync(0))
            {
                _logger.LogInformation("[PENDING_JOBS_WORKER] ⚠️ Worker ocupado en otra ejecución. Saltando ciclo para evitar colisiones.");
                return;
            }

            try
            {
                // The token is refreshed before any other step, so the later API calls in this
                // cycle run after the refresh.
                await _tokenService.RefreshTokenAsync();

                // Without ADD no job can be validated or synchronized, so the cycle ends here; the
                // finally still releases the lock.
                if (!_syncService.ExistsAdd())
                {
                    _logger.LogWarning("[PENDING_JOBS_WORKER] ADD no disponible");
                    return;
                }

                // Obtener empresas referenciadas en ADD local
                var localCompanies = await _addCompaniesService.GetCompaniesAsync();
                // Stays null when ADD returns no companies, and that null is passed to the API
                // unchanged. Entries with an empty GUID are dropped.
                List<string>? localCompanyGuids = null;
                
                if (localCompanies != null && localCompanies.Any())
                {
                    localCompanyGuids = localCompanies
                        .Where(c => !string.IsNullOrEmpty(c.CompanyGuid))
                        .Select(c => c.CompanyGuid)
                        .ToList();
                }

                _logger.LogInformation($"[PENDING_JOBS_WORKER] Consultando jobs pendientes (POST) - empresas locales: {localCompanyGuids?.Count ?? 0}");

                var response = await _apiClient.GetPendingSyncJobsAsync(localCompanyGuids);
                
                if (!response.IsSuccessStatusCode)
                {
                    _logger.LogWarning($"[PENDING_JOBS_WORKER] API devolvió {response.StatusCode}");
                    return;
                }

                var json = await response.Content.ReadAsStringAsync();
                // Case-insensitive matching lets camelCase JSON properties bind to the PascalCase
                // DTO properties.
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var result = JsonSerializer.Deserialize<DtoSyncJobsResponse>(json, options);

                // A null body, Success set to false, or an empty job list means there is nothing
                // to do this cycle.
                if (result == null || !result.Success || result.Jobs == null || !result.Jobs.Any())
                {
                    return;
                }

                // Statuses are compared as exact, case-sensitive strings. A job with any other
                // status falls into none of the four buckets and is ignored.
                var inProgressJobs = result.Jobs.Where(j => j.Status == "IN_PROGRESS").OrderBy(j => j.CreatedAt).ToList();
                var readyPendingJobs = result.Jobs.Where(j => j.Status == "READY").OrderBy(j => j.CreatedAt).ToList();
                var createdJobs = result.Jobs.Where(j => j.Status == "CREATED").OrderBy(j => j.CreatedAt).ToList();
                var pendingJobs = result.Jobs.Where(j => j.Status == "PENDING").OrderBy(j => j.CreatedAt).ToList();

                var prioritizedJobs = new List<(DtoSyncJob job, string type, int priority)>();

                // IN_PROGRESS and READY jobs are queued only while no ADD synchronization is
                // running; CREATED and PENDING jobs are queued regardless.
                if (inProgressJobs.Any() && !AddSynchronizationLockService.IsSyncInProgress())
                {
                    foreach (var job in inProgressJobs)
                    {
                        prioritizedJobs.Add((job, "IN_PROGRESS", 0));
                    }
                }

                if (readyPendingJobs.Any() && !AddSynchronizationLockService.IsSyncInProgress())
                {
                    foreach (var job in readyPendingJobs)
                    {
                        prioritizedJobs.Add((job, "READY", 1));
                    }
                }

                foreach (var job in createdJobs)
                {
                    prioritizedJobs.Add((job, "CREATED", 2));
                }

                foreach (var job in pendingJobs)
                {
                    prioritizedJobs.Add((job, "PENDING", 3));
                }

                // Sorts by priority first and age second: IN_PROGRESS 0, READY 1, CREATED 2,
                // PENDING 3. A CREATED job that is older than a READY job still comes after it
                // because 2 > 1, and two READY jobs stay oldest first.
                var jobsToProcess = prioritizedJobs.OrderBy(x => x.priority).ThenBy(x => x.job.CreatedAt).ToList();

                if (!jobsToProcess.Any())
                {
                    return;
                }

                List<DtoSyncJob> syncJobs = new List<DtoSyncJob>();
                List<DtoSyncJob> conciliationJobs = new List<DtoSyncJob>();
                List<DtoSyncJob> pendingJobsList = new List<DtoSyncJob>();

                int jobsFailed = 0;

                // Places each job in a bucket. Only sync-type jobs are checked against ADD, and a
                // job whose company is missing is marked FAILED with a reason and counted instead
                // of being queued.
                foreach (var (jobToProcess, _, _) in jobsToProcess)
                {
                    if (jobToProcess.Status == "READY" || jobToProcess.Status == "IN_PROGRESS")
                    {
                        var companyExists = await ValidateCompanyExistsInAddAsync(jobToProcess);
                        if (!companyExists)
                        {
                            _logger.LogError($"[JOB_{jobToProcess.JobId}] Empresa no disponible en ADD: {jobToProcess.CompanyInfo.CompanyName}");

                            await UpdateJobStatusAsync(
                                jobToProcess.JobId,
                                "FAILED",
                                jobToProcess.CompanyInfo.Rfc,
                                jobToProcess.CompanyInfo.LicenseId,
                                reason: $"Empresa '{jobToProcess.CompanyInfo.CompanyName}' (GUID: {jobToProcess.CompanyInfo.AddCompanyGuid}) no está disponible en este Desktop. Este job requiere un Desktop que tenga esta empresa configurada en ADD.");

                            jobsFailed++;
                            continue;
                        }
                    }

                    if (jobToProcess.Status == "IN_PROGRESS" || jobToProcess.Status == "READY")
                    {
                        syncJobs.Add(jobToProcess);
                    }
                    else if (jobToProcess.Status == "CREATED")
                    {
                        conciliationJobs.Add(jobToProcess);
                    }
                    else if (jobToProcess.Status == "PENDING")
                    {
                        pendingJobsList.Add(jobToProcess);
                    }
                }

                var tasks = new List<Task>();

                // The lock state is checked again because the validation above awaited I/O in the
                // meantime. Only the first sync job, which has the highest priority and is the
                // oldest, starts this cycle; the rest are not started here.
                if (syncJobs.Any() && !AddSynchronizationLockService.IsSyncInProgress())
                {
                    var syncJob = syncJobs.First();
                    // Task.Run puts the job on the thread pool, so it runs alongside the
                    // conciliation loop below. Any exception it throws surfaces at Task.WhenAll
                    // and reaches the outer catch.
                    tasks.Add(Task.Run(() => ProcessReadyJobAsync(syncJob)));
                }

                // CREATED jobs run one after another on this flow. A failure in one is logged and
                // the loop goes on to the next job.
                if (conciliationJobs.Any())
                {
                    foreach (var jobToProcess in conciliationJobs)
                    {
                        try
                        {
                            await ProcessCreatedJobAsync(jobToProcess);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, $"[PENDING_JOBS_WORKER] Error procesando job de conciliación {jobToProcess.JobId}");
                        }
                    }
                }

                if (tasks.Any())
                {
                    // Waiting here keeps the lock held until the sync job ends, so the next cycle
                    // cannot start a second one in parallel.
                    await Task.WhenAll(tasks);
                }

                if (jobsFailed > 0)
                {
                    _logger.LogWarning($"[PENDING_JOBS_WORKER] {jobsFailed} job(s) marcados como FAILED");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "[PENDING_JOBS_WORKER] ❌ Error: " + ex.Message);
            }
            finally
            {
                // Runs on every path after a successful acquire, including the early returns
                // inside the try.
                _processingLock.Release();
            }
        }
    }
}
