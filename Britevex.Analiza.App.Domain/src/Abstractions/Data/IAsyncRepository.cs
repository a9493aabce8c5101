/*
 * Generic repository over one entity set. The *Async writes (AddAsync, UpdateAsync, DeleteAsync)
 * are awaited by callers; AddEntity only tracks the entity until the unit of work completes.
 */
using System.Linq.Expressions;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface IAsyncRepository<T> where T : class
    {
        Task<IReadOnlyList<T>> GetAllAsync();

        Task<IReadOnlyList<T>> GetAsync(
            Expression<Func<T, bool>> predicate = null,
            Func<IQueryable<T>, IOrderedQueryable<T>> orderBy = null,
            string includeString = null,
            bool disableTracking = true);

        Task<T> GetByIdAsync(int id);

        Task<IReadOnlyList<T>> GetAllWithSpec(ISpecification<T> spec);

        Task<T> GetByIdWithSpec(ISpecification<T> spec);

        Task<T> AddAsync(T entity);

        Task<T> UpdateAsync(T entity);

        Task DeleteAsync(T entity);

        void AddEntity(T entity);
    }
}
