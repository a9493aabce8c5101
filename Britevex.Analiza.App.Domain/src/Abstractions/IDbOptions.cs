/*
 * Contract for the two database names, implemented by DbOptions. Both names have setters.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IDbOptions
    {
        /// <summary>
        /// The name of database that have the catalog of companies to sync
        /// </summary>
        string ConfigDatabaseName { get; set; }

        /// <summary>
        /// The name of Database to generate tables to analyze datasets
        /// </summary>
        string AnalizaDatabaseName { get; set; }
    }
}
