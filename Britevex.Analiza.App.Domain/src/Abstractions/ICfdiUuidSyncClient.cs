using Britevex.Analiza.App.Domain.Datalake;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Cliente que recupera páginas de cambios de <c>tfdUuid</c> desde el datalake.
/// </summary>
public interface ICfdiUuidSyncClient
{
    /// <summary>
    /// Obtiene una página de cambios para la empresa y la dirección indicadas.
    /// </summary>
    Task<IReadOnlyList<CfdiUuidSyncData>> GetPageAsync(
        string rfc,
        string licenseId,
        string syncCompanyId,
        DateTime fechaVinculacion,
        DateTime? syncDate,
        CfdiSyncDirection direction,
        int limit,
        DateTime? snapshotTs,
        DateTime? cursorFecha,
        string? cursorUuid,
        CancellationToken cancellationToken = default);
}
