/*
 * A portal sync job as listed by get-pending-sync-jobs (read case-insensitively), with the
 * company it belongs to and the period to reconcile.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSyncJob
{
    public Guid JobId { get; set; }
    /// <summary>
    /// PENDING, CREATED, READY, IN_PROGRESS, COMPLETED or FAILED.
    /// </summary>
    public string Status { get; set; }
    public DateTime CreatedAt { get; set; }
    public DtoSyncJobCompanyInfo CompanyInfo { get; set; }
    public DtoSyncJobPeriod SyncPeriod { get; set; }
}

public class DtoSyncJobCompanyInfo
{
    public string CompanyName { get; set; }
    public string AddCompanyGuid { get; set; }
    public string Rfc { get; set; }
    public string LicenseId { get; set; }
}

public class DtoSyncJobPeriod
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
