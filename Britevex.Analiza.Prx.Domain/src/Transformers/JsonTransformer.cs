using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.Prx.Domain.Transformers;

public static class JsonTransformer
{
    /// <summary>
    /// JSON text of the XML as the models read it: elements under their prefixed names (one child an
    /// object, repeated children an array) and attributes under their bare names, without the '@'.
    /// </summary>
    public static string XmlToJSON(string xml)
    {
        var document = new XmlDocument();
        document.LoadXml(xml);

        var json = JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeXmlNode(document),
            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        foreach (var atributo in json.Descendants().OfType<JProperty>().Where(p => p.Name.StartsWith('@')).ToList())
        {
            atributo.Replace(new JProperty(atributo.Name.Substring(1), atributo.Value));
        }

        return json.ToString(Newtonsoft.Json.Formatting.None);
    }
}
