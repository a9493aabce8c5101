/*
 * Specification over SincronizacionSummary that always orders by CreateAt descending. The
 * parameterless form selects all summaries, and the other keeps only those whose Month and Year
 * match mes and anio.
 */
using System.Linq.Expressions;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Application.Specifications.Synchronization
{
    public class SynchronizationSummarySpecification : BaseSpecification<SincronizacionSummary>
    {

        public SynchronizationSummarySpecification()
        {
            
            AddOrderByDescending(x => x.CreateAt);
        }

        public SynchronizationSummarySpecification(int mes, int anio)
            : base(x => x.Month == mes && x.Year == anio)
        {
            AddOrderByDescending(x => x.CreateAt);
        }
    }

}
