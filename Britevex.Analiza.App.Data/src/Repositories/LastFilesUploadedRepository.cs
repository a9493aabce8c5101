/*
 * Exposes LastFilesUploaded through the generic repository's reads and writes over the shared
 * context, adding no members.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class LastFilesUploadedRepository : RepositoryAnalizaBase<LastFilesUploaded>, ILastFilesUploadedRepository
{
    public LastFilesUploadedRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
