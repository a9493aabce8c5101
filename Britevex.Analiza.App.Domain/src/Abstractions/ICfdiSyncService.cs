using Britevex.Analiza.App.Domain.Datalake;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Detecta los cambios de <c>tfdUuid</c> contra el datalake para UNA empresa, en UNA dirección. El
/// resultado del recorrido es el conjunto de mensajes escritos en la cola de PENDIENTES; el envío a
/// SAAC queda desacoplado y lo ejecuta <c>DtoSyncProcessingHostedService</c>. Ambas direcciones se
/// calculan igual: el último valor por documento, omitiendo los que ya están aplicados y la diferencia
/// contra el conjunto vigente el día de la sincronización.
/// </summary>
public interface ICfdiSyncService
{
    /// <param name="syncDate">
    /// Snapshot de la corrida: el recorrido indeterminado no aplica nada con <c>fechaCambio</c> posterior a
    /// este instante y congela su propia referencia ahí, así los cambios que llegan mientras pagina
    /// quedan para las siguientes corridas. La ventana asignada ignora este parámetro (sincroniza hasta "ahora").
    /// </param>
    Task SweepAsync(
        string empresaGuid,
        string rfc,
        string licenseId,
        DateTime fechaVinculacion,
        DateTime? syncDate,
        CfdiSyncDirection direction,
        string? companyLink,
        CancellationToken cancellationToken = default);
}
