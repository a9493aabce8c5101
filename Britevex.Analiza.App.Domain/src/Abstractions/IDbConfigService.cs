/*
 * Contract that reads database settings from a file and builds a connection string for each
 * database name.
 */
using Britevex.Analiza.App.Domain.Config;
using System.Text.Json;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IDbConfigService
    {
        ContDbConfig ReadConfigFile(string filePath);
        string GetConnectionString(string database);
    }
}
