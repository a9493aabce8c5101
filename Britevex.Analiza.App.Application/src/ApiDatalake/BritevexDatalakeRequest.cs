/*
 * A GraphQL HTTP request that carries a bearer token, a tenant RFC and a license ID, and adds them
 * to the outgoing HTTP message. Instances are built through Create; ToHttpRequestMessage writes
 * the Authorization header and Base64-encoded X-Tenant and X-License headers on top of the base
 * request.
 */
using GraphQL.Client.Http;
using System.Net.Http;
using Britevex.Analiza.App.Application.Extensions;
using GraphQL.Client.Abstractions;
using System.Net.Http.Headers;

namespace Britevex.Analiza.App.Application.ApiDatalake;

public class BritevexDatalakeRequest : GraphQLHttpRequest
{
    public AuthenticationHeaderValue Authentication { get; set; }
    public string Tenant { get; private set; }
    public string LicenseId { get; private set; }
    private BritevexDatalakeRequest(string query, AuthenticationHeaderValue authentication, string tenant, string licenseId, object variables = null) : base(query)
    {
        Tenant = tenant;
        LicenseId = licenseId;
        Authentication = authentication;
        Variables = variables;
    }

    /// <summary>
    /// Values are encoded here, so callers pass raw strings; encoding them beforehand would encode
    /// them twice.
    /// </summary>
    public override HttpRequestMessage ToHttpRequestMessage(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer)
    {
        var requestMessage = base.ToHttpRequestMessage(options, serializer);
        requestMessage.Headers.Authorization = Authentication;
        requestMessage.Headers.Add("X-Tenant", Tenant?.ToBase64Encode());
        requestMessage.Headers.Add("X-License", LicenseId?.ToBase64Encode());
        
        return requestMessage;

    }

    public static BritevexDatalakeRequest Create(string query, AuthenticationHeaderValue authentication, string tenant, string licenseId, object variables = null)
    {
        return new BritevexDatalakeRequest(query, authentication, tenant, licenseId, variables);
    }
}
