// Stand-in for the GraphQL.Client library (not served here): one entry of a GraphQL answer's `errors`.
using Newtonsoft.Json;

namespace GraphQL;

public class GraphQLError
{
    [JsonProperty("message")]
    public string Message { get; set; }
}
