/*
 * Serves LastUploadExecutionSummary through the generic repository; it declares no members and
 * inherits the base reads and writes on the shared context.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class LastUploadExecutionSummaryRepository : RepositoryAnalizaBase<LastUploadExecutionSummary>, ILastUploadExecutionSummaryRepository
{
    public LastUploadExecutionSummaryRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
