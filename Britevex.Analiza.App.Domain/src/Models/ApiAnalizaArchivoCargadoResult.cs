/*
 * Upload result for one file, adding file metadata to the common success and error fields.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Models;

public class ApiAnalizaArchivoCargadoResult: ApiAnalizaResponseResult{
    /// <summary>
    /// WhenWritingDefault drops this from serialized output when it is Guid.Empty; the same applies
    /// to a zero size and to DateTime.MinValue below.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public Guid IdArchivoCargado {get;set;}
    public string? Nombre {get;set;}
    public string? TipoArchivo {get;set;}
    public string? EstandarArchivo {get;set;}
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public int Tamanio {get;set;}
    public string? Hash {get;set;}
    public string? Estatus {get;set;}
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public DateTime FechaAlta {get; set;}
    public string? FileIndexInRequest { get; set; }
}
