/*
 * Kind of a processed file, stored by name in Archivos.FileType. Cfdi comes first, so a file
 * whose type is never set is uploaded as a CFDI.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public enum FileType
{
    Cfdi,
    Anexo24,
    XML,
    PDF
}
