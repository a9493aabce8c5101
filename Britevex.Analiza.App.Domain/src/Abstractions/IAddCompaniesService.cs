/*
 * Contract that returns the list of companies as DtoAddCompany items.
 */
using Britevex.Analiza.App.Domain.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface IAddCompaniesService
{
    Task<List<DtoAddCompany>> GetCompaniesAsync();
}
