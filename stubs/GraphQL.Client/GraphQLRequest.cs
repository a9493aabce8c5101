// Stand-in for the GraphQL.Client library (not served here): the request body sent to a GraphQL endpoint.
using Newtonsoft.Json;

namespace GraphQL;

public class GraphQLRequest
{
    [JsonProperty("query")]
    public string Query { get; set; }

    [JsonProperty("variables")]
    public object Variables { get; set; }

    [JsonProperty("operationName", NullValueHandling = NullValueHandling.Ignore)]
    public string OperationName { get; set; }

    public GraphQLRequest() { }

    public GraphQLRequest(string query, object variables = null, string operationName = null)
    {
        Query = query;
        Variables = variables;
        OperationName = operationName;
    }
}
