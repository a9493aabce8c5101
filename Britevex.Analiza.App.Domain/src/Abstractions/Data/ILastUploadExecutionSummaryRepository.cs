/*
 * Repository contract for LastUploadExecutionSummary; it inherits every IAsyncRepository member
 * unchanged.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface ILastUploadExecutionSummaryRepository : IAsyncRepository<LastUploadExecutionSummary>
    {
    }
}
