// Stand-in for the GraphQL.Client library (not served here): the client contract the program injects.
namespace GraphQL.Client.Abstractions;

public interface IGraphQLClient
{
    Task<GraphQLResponse<TResponse>> SendQueryAsync<TResponse>(GraphQLRequest request, CancellationToken cancellationToken = default);
}
