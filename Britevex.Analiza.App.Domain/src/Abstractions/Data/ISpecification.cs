/*
 * Query criteria for a repository: filter, includes, ordering and paging.
 */
using System.Linq.Expressions;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface ISpecification<T>
    {
        Expression<Func<T, bool>> Criteria { get; }
        List<Expression<Func<T, object>>> Includes { get; }
        Expression<Func<T, object>> OrderBy { get; }
        Expression<Func<T, object>> OrderByDescending { get; }
        int Take { get; }
        int Skip { get; }
        bool IsPagingEnable { get; }
    }
}
