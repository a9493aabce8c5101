/*
 * Outcome of an operation on the local loopback HTTP server.
 */
namespace Britevex.Analiza.App.Domain.Enumerations;
public enum HttpServerStatus
{
    Empty,
    Error,
    Success
}
