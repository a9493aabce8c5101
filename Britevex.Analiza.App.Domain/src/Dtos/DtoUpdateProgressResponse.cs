/*
 * Answer of update-differences-progress (read case-insensitively), with the job's totals.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoUpdateProgressResponse
{
    public bool Success { get; set; }
    public string Message { get; set; }
    public int UpdatedCount { get; set; }
    public int NotFoundCount { get; set; }
    /// <summary>
    /// Starts empty, so an answer without this field leaves an empty list rather than null; an
    /// explicit null in the answer still overwrites it.
    /// </summary>
    public List<string> NotFoundIds { get; set; } = new();
    /// <summary>
    /// No initializer, so Progress is null when the answer carries no progress object.
    /// </summary>
    public DtoSyncJobProgress Progress { get; set; }
}

public class DtoSyncJobProgress
{
    public int Total { get; set; }
    public int Processed { get; set; }
    public int Successful { get; set; }
    public int Failed { get; set; }
    public int Pending { get; set; }
    public double Percentage { get; set; }
}
