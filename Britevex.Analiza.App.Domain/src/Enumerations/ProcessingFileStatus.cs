/*
 * State of the file-processing pipeline shown to the user, as a record with fixed shared
 * instances whose Name is the text displayed.
 */
namespace Britevex.Analiza.App.Domain.Enumerations;
public record ProcessingFileStatus(int Id, string Name)
{
    public static readonly ProcessingFileStatus OnWait = new ProcessingFileStatus(0, "En espera");
    public static readonly ProcessingFileStatus Disabled = new ProcessingFileStatus(1, "Deshabilitado");
    public static readonly ProcessingFileStatus Preprocessing = new ProcessingFileStatus(2, "Preprocesando");
    public static readonly ProcessingFileStatus Processing = new ProcessingFileStatus(3, "Procesando");
    public static readonly ProcessingFileStatus Processed = new ProcessingFileStatus(4, "Procesado");

    public override string ToString()
    {
        return Name;
    }
}
