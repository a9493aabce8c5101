/*
 * Contract for asynchronously turning an XML string into a JSON object.
 */
using System.Text.Json.Nodes;

namespace Britevex.Analiza.Prx.Domain.Abstractions;
public interface IXmlTransformer
{
    Task<JsonObject> FromXml(string xml);
}
