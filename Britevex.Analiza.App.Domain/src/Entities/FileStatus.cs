/*
 * Status of a processed file, stored by name in Archivos.Status. The English names used by the
 * scan and upload services are aliases of the Spanish ones, which come first so ToString (and so
 * the stored text the LastUploadExecutionSummary view counts, 'Listo' and 'Erroneo') gives them.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public enum FileStatus
{
    OnWait,
    Pendiente,
    Valid,
    Validado,
    Ready = Validado,
    Processing,
    Listo,
    Finished = Listo,
    Success = Listo,
    Erroneo,
    Error = Erroneo
}
