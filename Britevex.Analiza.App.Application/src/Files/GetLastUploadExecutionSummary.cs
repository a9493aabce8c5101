namespace Britevex.Analiza.App.Application.Files;

using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

/// <summary>
/// el último resumen de ejecución
/// </summary>
public sealed class GetLastUploadExecutionSummary : IGetLastUploadExecutionSummary
{
    /// <summary>
    /// Service para ejecutar consultas.
    /// </summary>
    private readonly IUnitOfWorkAnaliza _unitOfWork;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="unitOfWork">Servicio para guardar resultados</param>
    public GetLastUploadExecutionSummary(IUnitOfWorkAnaliza unitOfWork)
    {
        this._unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Ejecuta la operacion
    /// </summary>
    /// <returns>LastUploadExecutionSummary</returns>
    public async Task<LastUploadExecutionSummary?> ExecuteAsync()
    {
        return (await this._unitOfWork.LastUploadExecutionSummaryRepository.GetAllAsync()).FirstOrDefault();
    }
}
