namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Resumen del resultado del envio del batch encolado al portal de Feedback.
/// </summary>
public sealed record DtoPolizaBatchEncolado(
    int? OutboxId,
    int Indeterminados,
    IReadOnlyList<string> UuidsIndeterminados)
{
    /// <summary>
    /// Verdadero cuando el portal reporto al menos un indeterminado en la respuesta.
    /// </summary>
    public bool HuboIndeterminados => Indeterminados > 0;

    /// <summary>
    /// Fila del Outbox que lleva el lote; null cuando no se encoló.
    /// </summary>
    public int? PolizaBatchId => OutboxId;

    /// <summary>
    /// Qué pasó con el lote: encolado, o retenido por sus indeterminados.
    /// </summary>
    public AccionPolizaBatch Accion => OutboxId is null ? AccionPolizaBatch.Retenido : AccionPolizaBatch.Encolado;

    /// <summary>
    /// Construye un resumen exitoso (todos los uuids aplicados) sin indeterminados.
    /// </summary>
    public static DtoPolizaBatchEncolado Ok(int outboxId)
        => new(outboxId, 0, Array.Empty<string>());
}
