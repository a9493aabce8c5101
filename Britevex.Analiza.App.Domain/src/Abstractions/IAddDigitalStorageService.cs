/*
 * Contract that lists the companies of the digital storage for a given session id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface IAddDigitalStorageService
{
    Task<List<DtoAddCompany>> GetListCompanies(string sessionId);
}
