// Stand-in for the GraphQL.Client library (not served here): turns a request into JSON and an answer back into objects.
namespace GraphQL.Client.Abstractions;

public interface IGraphQLJsonSerializer
{
    string SerializeToString(GraphQLRequest request);

    Task<GraphQLResponse<TResponse>> DeserializeFromUtf8StreamAsync<TResponse>(Stream stream, CancellationToken cancellationToken);
}
