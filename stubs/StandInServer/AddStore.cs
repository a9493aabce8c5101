// Stands in for the storage behind the local SACI/ADD services: the companies it holds (read from
// companies.json) with their documents, and the security sessions it handed out. In memory only;
// other stand-in files may read it (AddStore.Companies, AddStore.Find, AddStore.FindDocument).
using System.Collections.Concurrent;
using System.Text.Json;

namespace Britevex.Analiza.StandInServer;

public static class AddStore
{
    public static readonly ConcurrentDictionary<string, Company> Companies = new(StringComparer.OrdinalIgnoreCase);
    public static readonly ConcurrentDictionary<string, DateTime> Sessions = new(StringComparer.OrdinalIgnoreCase);

    // companies.json: [{"guid": "...", "rfc": "...", "name": "...", "databaseName": "..."}]
    public static void Load(string path)
    {
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        foreach (var company in JsonSerializer.Deserialize<List<Company>>(File.ReadAllText(path), options))
        {
            Companies[company.Guid] = company;
        }
    }

    // Companies a test adds for its own use: found by GUID like the others, but not listed with them.
    public static readonly ConcurrentDictionary<string, Company> TestCompanies = new(StringComparer.OrdinalIgnoreCase);

    public static Company Find(string guidEmpresa) =>
        Companies.TryGetValue(guidEmpresa ?? "", out var company) || TestCompanies.TryGetValue(guidEmpresa ?? "", out company) ? company : null;

    public static Document FindDocument(string guidEmpresa, string guidDocumento) => Find(guidEmpresa)?.Snapshot()
        .FirstOrDefault(d => string.Equals(d["GuidDocument"], guidDocumento, StringComparison.OrdinalIgnoreCase));

    public class Company
    {
        public string Guid { get; set; }
        public string Rfc { get; set; }
        public string Name { get; set; }
        public string DatabaseName { get; set; }
        // Guarded by locking the list itself.
        public List<Document> Documents { get; } = new();

        public Document[] Snapshot()
        {
            lock (Documents) return Documents.ToArray();
        }
    }

    public class Document
    {
        public string FileName { get; set; }
        public byte[] Xml { get; set; }
        // Column name (GuidDocument, UUID, RFCEmisor, Fecha, MetadataEstatusApp, CancelDate, ...) -> value.
        public ConcurrentDictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);

        public string this[string campo] => Fields.TryGetValue(campo, out var valor) ? valor : null;

        // Accounting references (pólizas) of the document, as /referencias lists them; guarded by locking the list.
        public List<Dictionary<string, object>> Referencias { get; } = new();
        // Set by a test: reading the references fails.
        public bool ReferenciasFallan { get; set; }
    }
}
