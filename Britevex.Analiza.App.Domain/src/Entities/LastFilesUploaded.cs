/*
 * A row of the LastFilesUploaded view: the files of the last upload batch.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class LastFilesUploaded : EntityBase
{
    public string Estado { get; set; }
    public string Tipo { get; set; }
    public string Archivo { get; set; }
    public string Empresa { get; set; }
    public string Licencia { get; set; }
    public string Error { get; set; }
    /// <summary>
    /// Nullable because the view reads Archivos.EndAt, which a file still in process lacks.
    /// </summary>
    public DateTime? Procesado { get; set; }
    public string Ruta { get; set; }
}
