/*
 * Answer of companies-synchronization (read case-insensitively).
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class CompaniesSyncResponse
{
    public bool Success { get; set; }
    public string Message { get; set; }
    public int TotalReceived { get; set; }
    public int NewCompanies { get; set; }
    public int UpdatedCompanies { get; set; }
    /// <summary>
    /// Nullable, so an answer that omits the timestamp leaves null here rather than
    /// DateTime.MinValue.
    /// </summary>
    public DateTime? SyncTimestamp { get; set; }
}
