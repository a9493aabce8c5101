/*
 * Contract for a local HTTP listener that starts on a URL, processes requests, reports its status,
 * sets the HTML reply and stops, and reads the named query-string values within a timeout.
 */
using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IHttpServer
    {
        HttpServerStatus Start(string serverUrl);
        void Process();
        HttpServerStatus GetHttpServerState();
        Dictionary<string, string> GetRequestResponse(string[] queryStrings, int timeoutSeconds);
        HttpServerStatus SetHtmlResponse(string webResponse);
        bool HttpServerStop();
        string MensajeWeb(string mensaje, string script = "");
        Dictionary<string, string> HttpListenerRequest(string redirectUri, string[] queryStrings, int timeoutSeconds);
    }
}
