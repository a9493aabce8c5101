/*
 * Query contract that returns the summary of the last upload execution.
 */
using Britevex.Analiza.App.Domain.Entities;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface IGetLastUploadExecutionSummary
{
    Task<LastUploadExecutionSummary> ExecuteAsync();
}
