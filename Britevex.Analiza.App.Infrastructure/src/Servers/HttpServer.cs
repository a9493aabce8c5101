/*
 * Runs a one-shot local HTTP listener that captures the query parameters of a single browser
 * request and answers it with an HTML page. Start registers the URL prefix and launches a thread
 * that blocks until one request arrives, then stores its context and response in shared fields.
 * While that thread is alive no request has come, and every status check relies on this. Callers
 * then poll with GetRequestResponse and must answer with SetHtmlResponse, which also stops the
 * listener. HttpServerStop releases a listener still waiting by sending it a request itself and
 * answering with a time-out page.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.App.Infrastructure.Servers
{
    public class HttpServer : IHttpServer
    {
        private const string TIME_OUT_MESSAGE = "Sobrepasó el tiempo de inicio de sesión, debe solicitar un nuevo inicio desde la aplicación BriteVex Analiza.";
        private const string MISSING_RESPONSE_MESSAGE = "No se obtuvo respuesta en el tiempo esperado, Debe solicitar un nuevo inicio de sesión";
        private Thread _serverThread;
        private string _serverUrl;
        private HttpListener _httpListener;
        /// <summary>
        /// Both context fields are written by Process on the worker thread and read only once that
        /// thread has ended.
        /// </summary>
        private HttpListenerResponse _httpListenerResponse;
        private HttpListenerContext _httpListenerContext;

        public HttpServer()
        {
            _serverThread = null;
            _httpListener = null;
            _httpListenerResponse = null;
            _httpListenerContext = null;
        }

        public HttpServerStatus Start(string serverUrl)
        {
            _serverUrl = serverUrl;

            // A finished thread from an earlier run is discarded, while one still waiting makes
            // Start refuse with Error.
            if (_serverThread != null)
            {
                if (_serverThread.IsAlive) return HttpServerStatus.Error;
                else _serverThread = null;
            }

            if (_httpListener == null) _httpListener = new HttpListener();
            else if (_httpListener.IsListening)
            {
                _httpListener.Stop();
                _httpListener.Abort();
                _httpListener = new HttpListener();
            }

            // HttpListener requires the prefix to end with a slash. The same string is later
            // opened by HttpServerStop to reach this listener.
            _httpListener.Prefixes.Add(_serverUrl);
            _httpListener.Start();
            var processThreadStart = new ThreadStart(Process);
            _serverThread = new Thread(processThreadStart);
            _serverThread.Start();

            return HttpServerStatus.Success;
        }
        /// <summary>
        /// Blocks until one request arrives, then keeps its context and response. The thread then
        /// ends, so each Start takes only one request.
        /// </summary>
        public void Process()
        {
            _httpListenerContext = _httpListener.GetContext();
            _httpListenerResponse = _httpListenerContext.Response;
        }
        /// <summary>
        /// Empty means not started, Error means still waiting, and Success means a request has been
        /// received.
        /// </summary>
        public HttpServerStatus GetHttpServerState()
        {
            if (_serverThread == null) return HttpServerStatus.Empty;
            if (_serverThread.IsAlive) return HttpServerStatus.Error;
            else return HttpServerStatus.Success;
        }
        public Dictionary<string, string> GetRequestResponse(string[] queryStrings, int timeoutSeconds)
        {
            var response = new Dictionary<string, string>();

            // Polls once a second, so timeoutSeconds is the number of checks: with 30 it waits
            // about 30 seconds and returns an empty dictionary if no request came, and zero or
            // less returns empty at once.
            for (var i = 0; i < timeoutSeconds; i++)
            {
                response = GetCurrentRequestResponse(queryStrings);
                if (response.Count > 0) break;
                Thread.Sleep(1000);
            }

            return response;
        }

        private Dictionary<string, string> GetCurrentRequestResponse(string[] queryStrings)
        {
            Dictionary<string, string> response = new();

            if (_serverThread != null)
            {
                if (_serverThread.IsAlive) return response;
            }

            foreach (var qs in queryStrings)
            {
                // QueryString.Get gives null for an absent parameter, so each requested name
                // becomes a key even when missing; a repeated name in queryStrings makes Add
                // throw.
                var value = _httpListenerContext.Request.QueryString.Get(qs);
                response.Add(qs, value);
            }
            return response;
        }
        public HttpServerStatus SetHtmlResponse(string webResponse)
        {
            if (_serverThread != null)
            {
                // Refuses while no request has been received, since there is no response to write
                // to yet.
                if (_serverThread.IsAlive) return HttpServerStatus.Error;
            }

            var Response = Encoding.UTF8.GetBytes(webResponse);
            _httpListenerResponse.ContentLength64 = Response.Length;
            var responseOutput = _httpListenerResponse.OutputStream;
            // The write runs asynchronously. Its continuation waits two seconds, then closes the
            // output stream, which sends the reply, stops the listener and clears it so the next
            // Start builds a new one.
            responseOutput.WriteAsync(Response, 0, Response.Length).ContinueWith((Task) =>
            {
                Thread.Sleep(2000);
                responseOutput.Close();
                _httpListener.Stop();
                _httpListener = null;
            });
            // Holds the caller three seconds, giving the continuation time to finish before
            // Success is returned.
            Thread.Sleep(3000);
            return HttpServerStatus.Success;
        }
        public bool HttpServerStop()
        {
            if (_serverThread != null)
            {
                if (_serverThread.IsAlive)
                {
                    // Opening the server URL through the shell hands it to the default handler,
                    // normally a browser, which sends the request the blocked GetContext is
                    // waiting for.
                    var proceso = new System.Diagnostics.Process()
                    {
                        StartInfo =
                                {
                                    FileName = _serverUrl,
                                    UseShellExecute = true,
                                    Verb = ""
                                }
                    };
                    proceso.Start();

                    // The placeholder name only makes this wait up to 10 seconds for that
                    // self-request; its value is not used.
                    string[] queryParams = { "N/A" };
                    GetRequestResponse(queryParams, 10);

                    // Answering the self-request with the time-out page also closes and stops the
                    // listener.
                    var web = MensajeWeb(TIME_OUT_MESSAGE);
                    SetHtmlResponse(web);
                }
            }

            return true;
        }
        /// <summary>
        /// Builds the page sent to the browser. mensaje is inserted verbatim into a paragraph, and
        /// script verbatim inside a script element, which stays empty by default.
        /// </summary>
        public string MensajeWeb(string mensaje, string script = "")
        {
            return "<head>" +
                    "<meta charset=\"utf-8\" />" +
                    "<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\" />" +
                    "<style type=\"text/css\" media=\"screen\">" +
                        "body{background: linear-gradient(45deg, rgba(1, 95, 184, 1) 0%, rgba(44, 213, 196, 1) 100% );}" +
                        "#contenedor{display:flex;justify-content: center;align-items: center;height: 100%;}" +
                        "#ventanaMensaje{font-size: 16px;font-family: 'Titillium Web';/*text-align: center;*/background-color: white;width: 450px;border-radius: 20px;padding: 14px 20px 12px 24px}" +
                        ".logo-image {margin-bottom: 24px;}" +
                        ".logo-image img{height: 49px;}" +
                        "#registerfooter {font-size: 11px;font-family: 'Titillium Web';text-align: center;}" +
                    "</style>" +
                    "</head><body>" +
                    "<div id=\"contenedor\">" +
                    "<div id=\"ventanaMensaje\">" +
                    "<div class=\"logo-image\"><img alt=\"BriteVex® nube\" src=\"https://assets.example/img/logo.png\"></div>" +
                    $"<p class=\"mensaje\">{mensaje}</p>" +
                    "<div class=\"row text-center\" id=\"registerfooter\">" +
                        "<span>Empresa Ejemplo S.A. de C.V. 1984 - 2025. Todos los derechos reservados</span>" +
                        "<br>" +
                        "<a href=\"https://legal.example/aviso-privacidad.html\" target=\"_blank\" class=\"inube-link\">Aviso de privacidad</a>" +
                        "<span>&nbsp;&nbsp;&nbsp;</span>" +
                        "<a href=\"https://legal.example/licencia-uso.html\" target=\"_blank\" class=\"inube-link\">Licencia de uso</a>" +
                    "</div>" +
                    "</div>" +
                        "<script type=\"text/javascript\">" +
                    $"{script}" +
                    "</script>" +
                    " </div></body></html>";
        }
        /// <summary>
        /// Drives one full exchange: releases any listener left waiting, starts a new one on
        /// redirectUri and waits for a request. On time-out it stops the waiting listener and
        /// throws; on success the caller must still call SetHtmlResponse to answer the browser.
        /// </summary>
        public Dictionary<string, string> HttpListenerRequest(string redirectUri, string[] queryStrings, int timeoutSeconds)
        {
            if (GetHttpServerState() == HttpServerStatus.Error) HttpServerStop();

            Start(redirectUri);

            var queryParameters = GetRequestResponse(queryStrings, timeoutSeconds);
            // A zero count means the worker thread was still alive after every poll.
            if (queryParameters.Count == 0)
            {
                HttpServerStop();
                throw new Exception(MISSING_RESPONSE_MESSAGE);
            }

            return queryParameters;
        }

    }
}
