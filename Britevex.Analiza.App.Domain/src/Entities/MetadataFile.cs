/*
 * One scanned file in the Archivos table, keyed by its content hash.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class MetadataFile : EntityBase
{
    public string Hash { get; set; }
    public string BatchId { get; set; }
    public DateTime CreateAt { get; set; }
    /// <summary>
    /// Null until the file ends, which is why the views that read it expose nullable dates.
    /// </summary>
    public DateTime? EndAt { get; set; }
    public string ErrorFinalPath { get; set; }
    public string ErrorMessage { get; set; }
    public FileType FileType { get; set; }
    public string FinalPath { get; set; }
    public string Index { get; set; }
    public string LicenseId { get; set; }
    public string Name { get; set; }
    public string ProcessingPath { get; set; }
    /// <summary>
    /// Stored by name; an unset status is OnWait, the first member, and the English aliases store
    /// their Spanish names.
    /// </summary>
    public FileStatus Status { get; set; }
    public string TenantId { get; set; }
    public DateTime? ValidationAt { get; set; }
    public string ZipName { get; set; }
}
