/*
 * Body of update-differences-progress.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoUpdateProgressRequest
{
    /// <summary>
    /// No initializer, so Updates is null until the caller sets it.
    /// </summary>
    public List<DtoProgressUpdate> Updates { get; set; }
}
