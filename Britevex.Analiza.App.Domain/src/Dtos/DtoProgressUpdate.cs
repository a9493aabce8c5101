/*
 * Progress of one difference of a sync job; Status is a UuidHistoryStatus name.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoProgressUpdate
{
    public string Uuid { get; set; }
    public string Status { get; set; }
    public string ErrorMessage { get; set; }
    public DateTime ProcessedAt { get; set; }
    public bool Vigente { get; set; }
    public string IdArchivoCargado { get; set; }
}
