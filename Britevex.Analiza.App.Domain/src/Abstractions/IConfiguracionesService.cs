using Britevex.Analiza.App.Domain.Config;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Defines the contract for managing scheduler configuration options.
/// </summary>
public interface IConfiguracionesService
{
    /// <summary>
    /// Gets the current scheduler options from storage or configuration.
    /// </summary>
    /// <returns>The scheduler options.</returns>
    Task<SchedulerOptions> GetSchedulerOptionsAsync();

    /// <summary>
    /// Saves the provided scheduler options to storage or configuration.
    /// </summary>
    /// <param name="schedulerOptions">The scheduler options to save.</param>
    /// <returns><c>true</c> if the options were saved successfully; otherwise, <c>false</c>.</returns>
    Task<bool> SaveSchedulerOptionsAsync(SchedulerOptions schedulerOptions);
}
