/*
 * Single-method query contract that returns a list of LastFilesUploaded entities.
 */
using Britevex.Analiza.App.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IGetLastFilesUploaded
    {
        Task<List<LastFilesUploaded>> ExecuteAsync();
    }
}
