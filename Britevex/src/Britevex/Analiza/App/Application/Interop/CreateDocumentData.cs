/*
 * Holds four string values that System.Text.Json reads and writes under the lowercase names given
 * in the attributes, so renaming a property in C# leaves its JSON name unchanged.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Application.Interop;

public class CreateDocumentData
{
    [JsonPropertyName("guiddoc")]
    public string guiddoc { get; set; }

    [JsonPropertyName("uuid")]
    public string uuid { get; set; }

    [JsonPropertyName("filename")]
    public string filename { get; set; }

    [JsonPropertyName("msg")]
    public string msg { get; set; }
}
