// Stand-in for the GraphQL.Client library (not served here): a GraphQL answer, `{data, errors}`.
using Newtonsoft.Json;

namespace GraphQL;

public class GraphQLResponse<T>
{
    [JsonProperty("data")]
    public T Data { get; set; }

    [JsonProperty("errors")]
    public GraphQLError[] Errors { get; set; }
}
