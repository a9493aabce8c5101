// Stand-in for the GraphQL.Client library (not served here): posts `{query, variables}` to the endpoint over HTTP
// and reads the `{data, errors}` answer.
using GraphQL.Client.Abstractions;

namespace GraphQL.Client.Http;

/// <summary>
/// Unlike GraphQL.Client's client, this one is not IDisposable.
/// </summary>
public class GraphQLHttpClient : IGraphQLClient
{
    public GraphQLHttpClientOptions Options { get; }
    public IGraphQLJsonSerializer JsonSerializer { get; }
    public HttpClient HttpClient { get; }

    public GraphQLHttpClient(string endPoint, IGraphQLJsonSerializer serializer)
        : this(new GraphQLHttpClientOptions { EndPoint = new Uri(endPoint) }, serializer) { }

    public GraphQLHttpClient(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer)
        : this(options, serializer, new HttpClient()) { }

    public GraphQLHttpClient(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer, HttpClient httpClient)
    {
        Options = options;
        JsonSerializer = serializer;
        HttpClient = httpClient;
    }

    public async Task<GraphQLResponse<TResponse>> SendQueryAsync<TResponse>(GraphQLRequest request, CancellationToken cancellationToken = default)
    {
        var httpRequest = request as GraphQLHttpRequest
            ?? new GraphQLHttpRequest(request.Query, request.Variables, request.OperationName);
        using var message = httpRequest.ToHttpRequestMessage(Options, JsonSerializer);
        using var response = await HttpClient.SendAsync(message, cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            // Here a failed status becomes a plain HttpRequestException carrying the status and
            // body, where GraphQL.Client raises its own GraphQLHttpRequestException.
            throw new HttpRequestException($"GraphQL endpoint answered {(int)response.StatusCode} {response.ReasonPhrase}: {body}", null, response.StatusCode);
        }
        await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
        return await JsonSerializer.DeserializeFromUtf8StreamAsync<TResponse>(stream, cancellationToken);
    }
}
