// Stand-in for the GraphQL.Client library (not served here): where the HTTP client posts its queries.
namespace GraphQL.Client.Http;

public class GraphQLHttpClientOptions
{
    public Uri EndPoint { get; set; }

    public string MediaType { get; set; } = "application/json";
}
