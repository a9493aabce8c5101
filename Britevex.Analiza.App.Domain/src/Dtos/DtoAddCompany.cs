/*
 * Company registration payload for System.Text.Json, where IsActive starts true so a new company
 * is sent active unless changed.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoAddCompany
{
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("rfc")]
    public string Rfc { get; set; }

    [JsonPropertyName("companyGuid")]
    public string CompanyGuid { get; set; }

    [JsonPropertyName("databaseName")]
    public string DatabaseName { get; set; }

    [JsonPropertyName("isActive")]
    public bool IsActive { get; set; } = true;


    /// <summary>
    /// Display text kept out of the JSON, e.g. Rfc "R", Name "N", CompanyGuid "G" gives "R - N
    /// (G)".
    /// </summary>
    [JsonIgnore]
    public string Description => $"{Rfc} - {Name} ({CompanyGuid})";
}
