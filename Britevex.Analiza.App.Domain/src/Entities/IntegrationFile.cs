/*
 * A file already taken from an XML-en-Línea download folder, keyed by its hash so it is not
 * taken twice.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class IntegrationFile : EntityBase
{
    public string Hash { get; set; }
    public DateTime CreateAt { get; set; } = DateTime.Now;
    public string InitialPath { get; set; }
    public string LicenseId { get; set; }
    public string Name { get; set; }
    public string TenantId { get; set; }
}
