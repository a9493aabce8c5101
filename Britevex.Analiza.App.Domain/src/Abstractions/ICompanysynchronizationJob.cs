/*
 * Contract for a job that synchronizes companies and takes no parameters.
 */
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface ICompanySynchronizationJob
{
    Task ExecuteCompaniesSynchronizationAsync();
}
