/*
 * Declares the configuration contract for the datalake database connection string, bound from the
 * DatalakeDb section.
 */
namespace Britevex.Analiza.Prx.Domain.Abstractions.Config;
public interface IDatalakeDbConfig
{
    public static string SectionName { get => "DatalakeDb"; }

    string ConnectionString { get; set; }
}
