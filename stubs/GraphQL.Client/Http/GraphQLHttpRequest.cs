// Stand-in for the GraphQL.Client library (not served here): a request that knows how to become an HTTP POST;
// subclasses override ToHttpRequestMessage to add headers.
using System.Net.Http.Headers;
using System.Text;
using GraphQL.Client.Abstractions;

namespace GraphQL.Client.Http;

public class GraphQLHttpRequest : GraphQLRequest
{
    public GraphQLHttpRequest() { }

    public GraphQLHttpRequest(string query, object variables = null, string operationName = null)
        : base(query, variables, operationName) { }

    public virtual HttpRequestMessage ToHttpRequestMessage(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer)
    {
        var content = new StringContent(serializer.SerializeToString(this), Encoding.UTF8);
        content.Headers.ContentType = new MediaTypeHeaderValue(options.MediaType) { CharSet = "utf-8" };
        return new HttpRequestMessage(HttpMethod.Post, options.EndPoint) { Content = content };
    }
}
