using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// Redacción de los logs del barrido según lo que pasó con el lote de pólizas.
/// </summary>
public static class MensajesPolizaSync
{
    public sealed record Mensajes(string Encolado);

    public static Mensajes Resolver(AccionPolizaBatch accion) => accion switch
    {
        AccionPolizaBatch.Encolado => new Mensajes("Lote de pólizas encolado de"),
        _ => new Mensajes("Lote de pólizas retenido (UUIDs indeterminados) de")
    };
}
