/*
 * Direction of the tfdUuid sweep of a company: the CFDIs it issued or the ones it received.
 * Stored by name in CfdiSyncCursor.Direccion.
 */
namespace Britevex.Analiza.App.Domain.Datalake;

public enum CfdiSyncDirection
{
    Emitidos,
    Recibidos
}

public static class CfdiSyncDirectionExtensions
{
    /// <summary>
    /// Value of the direction parameter of a CfdiUuidSync page request.
    /// </summary>
    public static string ToQueryParam(this CfdiSyncDirection direction) => direction switch
    {
        CfdiSyncDirection.Emitidos => "emitidos",
        _ => "recibidos"
    };

    /// <summary>
    /// Datalake field whose RFC is the company's in this direction.
    /// </summary>
    public static string ToOrderBy(this CfdiSyncDirection direction) => direction switch
    {
        CfdiSyncDirection.Emitidos => "emisor_rfc",
        _ => "receptor_rfc"
    };
}
