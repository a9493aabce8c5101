/*
 * Query sent to the document store: a page request with document type, columns to return and a
 * list of field conditions.
 */
using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.App.Domain.Models;

public class AddDocumentQuery {
    public int Pagina { get; set; } = 0;
    public int RegistrosPorPagina { get; set; } = 0;
    public string? TipoDocumento { get; set; }
    public List<string> Columnas { get; set; } = [];
    public List<AddQueryCondition> Queryset { get; set; } = [];
}

public class AddQueryCondition {
    public string? Campo { get; set; }
    public int Incluir { get; set; }
    /// <summary>
    /// Stored as the integer value of AddOperation; it is Equal unless set.
    /// </summary>
    public int Operacion { get; set; } = (int)AddOperation.Equal;
    public List<string> Valores { get; set; } = [];
}
