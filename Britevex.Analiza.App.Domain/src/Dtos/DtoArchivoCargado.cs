/*
 * Shapes of an uploaded-files listing read with Newtonsoft.Json. DtoFilesResponse wraps a list of
 * DtoArchivoCargado records with a totalRecords count and a success flag, and each record carries
 * a file's id, name, type, standard, size, hash, status and creation date.
 */
using Newtonsoft.Json;

namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoFilesResponse
{
    [JsonProperty("totalRecords")]
    public int TotalRecords { get; set; }

    /// <summary>
    /// No default list is assigned, so Data stays null when the JSON lacks a data property.
    /// </summary>
    [JsonProperty("data")]
    public List<DtoArchivoCargado> Data { get; set; }

    [JsonProperty("success")]
    public bool Success { get; set; }
}

public class DtoArchivoCargado
{
    [JsonProperty("idArchivoCargado")]
    public string IdArchivoCargado { get; set; }

    [JsonProperty("nombre")]
    public string Nombre { get; set; }

    [JsonProperty("tipoArchivo")]
    public string TipoArchivo { get; set; }

    [JsonProperty("estandarArchivo")]
    public string EstandarArchivo { get; set; }

    /// <summary>
    /// Held as a 32-bit int, so sizes are limited to int.MaxValue.
    /// </summary>
    [JsonProperty("tamanio")]
    public int Tamanio { get; set; }

    [JsonProperty("hash")]
    public string Hash { get; set; }

    [JsonProperty("estatus")]
    public string Estatus { get; set; }

    [JsonProperty("fechaAlta")]
    public DateTime FechaAlta { get; set; }

    [JsonProperty("success")]
    public bool Success { get; set; }
}
