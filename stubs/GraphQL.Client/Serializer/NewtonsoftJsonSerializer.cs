// Stand-in for GraphQL.Client's Newtonsoft serializer (not served here): JSON of the request and of `{data, errors}` by Newtonsoft.Json.
using GraphQL.Client.Abstractions;
using Newtonsoft.Json;

namespace GraphQL.Client.Serializer.Newtonsoft;

public class NewtonsoftJsonSerializer : IGraphQLJsonSerializer
{
    public JsonSerializerSettings JsonSerializerSettings { get; }

    /// <summary>
    /// These are bare Newtonsoft defaults, so property names stay as declared; GraphQL.Client's
    /// default settings camel-case them.
    /// </summary>
    public NewtonsoftJsonSerializer() : this(new JsonSerializerSettings()) { }

    public NewtonsoftJsonSerializer(JsonSerializerSettings jsonSerializerSettings)
    {
        JsonSerializerSettings = jsonSerializerSettings;
    }

    public string SerializeToString(GraphQLRequest request) => JsonConvert.SerializeObject(request, JsonSerializerSettings);

    public async Task<GraphQLResponse<TResponse>> DeserializeFromUtf8StreamAsync<TResponse>(Stream stream, CancellationToken cancellationToken)
    {
        using var reader = new StreamReader(stream);
        var json = await reader.ReadToEndAsync(cancellationToken);
        return JsonConvert.DeserializeObject<GraphQLResponse<TResponse>>(json, JsonSerializerSettings);
    }
}
