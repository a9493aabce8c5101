/*
 * Single-method query contract that returns the companies as DtoCompany items.
 */
using Britevex.Analiza.App.Domain.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IGetCompanies
    {
        Task<List<DtoCompany>> ExecuteAsync();
    }
}
