namespace Britevex.Analiza.App.Domain.Config;

/// <summary>
/// Parámetros del flujo de sincronización bidireccional de <c>Cfdi.tfdUuid</c> contra el datalake.
/// Se enlaza desde <c>appsettings.json</c> (sección <see cref="SectionName"/>); cada sistema configura
/// su propio <see cref="BaseUrl"/>.
/// </summary>
public class CfdiUuidSyncOptions
{
    /// <summary>Nombre de la sección en <c>appsettings.json</c>.</summary>
    public const string SectionName = "CfdiUuidSync";

    /// <summary>Horas de rebarrido.</summary>
    public int RebarridoHoras { get; set; }

    /// <summary>Vigencia en minutos del índice.</summary>
    public int IndiceTtlMinutos { get; set; }

    /// <summary>URL base del API (distinta por sistema/instalación).</summary>
    public string BaseUrl { get; set; } = string.Empty;

    /// <summary>Ruta del endpoint de la página de sincronización.</summary>
    public string Endpoint { get; set; } = "/api/CfdiUuidSync";

    /// <summary>Registros por página pedida al backend.</summary>
    public int Limit { get; set; } = 500;

    /// <summary>
    /// Reintentos en página <b>intermedia</b> de un recorrido indeterminado cuando el backend no trae
    /// <c>hasNext</c> (un fallo ahí determina cambios y, si persiste, aborta y reintenta al rato). La
    /// <b>primera</b> página de un recorrido indeterminado reintenta con <c>limit=0</c> (montaje y
    /// total de pendientes) y <b>no cuenta</b> contra este tope. Acotado otra vez por el tiempo total
    /// del recorrido, por si el backend lo ignorara. Default 3.
    /// </summary>
    public int MaxIntentosPaginaIndeterminada { get; set; } = 3;

    /// <summary>
    /// Tope de seguridad de páginas por recorrido. A <c>Limit=500</c> y 500 páginas cubre 250 000
    /// cambios en un solo recorrido (p. ej. 100 000 con hasta 200 reenvíos c/u); un volumen mayor solo
    /// ocurre encolando millones de mensajes y aborta de forma segura en vez de seguir paginando.
    /// </summary>
    public int MaxPaginasPorCorrida { get; set; } = 500;

    /// <summary>Registros por página que pide el barrido de <c>CfdiSyncService</c>: los de <see cref="Limit"/>.</summary>
    public int PageSize => Limit;

    /// <summary>UUIDs por lote de pólizas encolado.</summary>
    public int BatchSize { get; set; } = 100;

    /// <summary>Vueltas seguidas sin que avance el cursor antes de detener el barrido.</summary>
    public int MaxRepetitionsPerCursor { get; set; } = 3;
}
