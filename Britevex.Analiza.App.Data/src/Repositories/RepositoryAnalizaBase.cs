/*
 * Generic repository over one entity set of the shared BritevexAnalizaDbContext. AddAsync,
 * UpdateAsync and DeleteAsync save at once; AddEntity only tracks the entity until the next save.
 * Also built by UnitOfWorkAnaliza.Repository<TEntity>() with the context as its only argument.
 */
using System.Linq.Expressions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Microsoft.EntityFrameworkCore;

namespace Britevex.Analiza.App.Data.Repositories;

public class RepositoryAnalizaBase<T> : IAsyncRepository<T> where T : class
{
    /// <summary>
    /// Subclasses query this same context, so their tracked results are saved by any later
    /// SaveChangesAsync on it.
    /// </summary>
    protected readonly BritevexAnalizaDbContext _context;

    public RepositoryAnalizaBase(BritevexAnalizaDbContext context)
    {
        _context = context;
    }

    public async Task<IReadOnlyList<T>> GetAllAsync()
    {
        return await _context.Set<T>().ToListAsync();
    }

    public async Task<IReadOnlyList<T>> GetAsync(
        Expression<Func<T, bool>> predicate = null,
        Func<IQueryable<T>, IOrderedQueryable<T>> orderBy = null,
        string includeString = null,
        bool disableTracking = true)
    {
        // The steps run in a fixed order: no-tracking, include, filter, then the caller's
        // ordering. Results are untracked by default, so edits to them are only saved when they
        // are passed to UpdateAsync.
        IQueryable<T> query = _context.Set<T>();
        if (disableTracking) query = query.AsNoTracking();
        // A blank or whitespace path means no include.
        if (!string.IsNullOrWhiteSpace(includeString)) query = query.Include(includeString);
        if (predicate != null) query = query.Where(predicate);
        if (orderBy != null) query = orderBy(query);
        return await query.ToListAsync();
    }

    public async Task<T> GetByIdAsync(int id)
    {
        // FindAsync returns an entity the context already tracks without querying the database,
        // and returns null when the key is absent.
        return await _context.Set<T>().FindAsync(id);
    }

    public async Task<IReadOnlyList<T>> GetAllWithSpec(ISpecification<T> spec)
    {
        return await ApplySpecification(spec).ToListAsync();
    }

    public async Task<T> GetByIdWithSpec(ISpecification<T> spec)
    {
        // Returns the first row the specification yields, or null when it yields none.
        return await ApplySpecification(spec).FirstOrDefaultAsync();
    }

    public async Task<T> AddAsync(T entity)
    {
        _context.Set<T>().Add(entity);
        // This saves every pending change on the context, including entities queued earlier with
        // AddEntity.
        await _context.SaveChangesAsync();
        return entity;
    }

    public async Task<T> UpdateAsync(T entity)
    {
        // Marking the entity Modified attaches it if it is untracked, and the save then writes all
        // mapped columns, not only the changed ones.
        _context.Entry(entity).State = EntityState.Modified;
        await _context.SaveChangesAsync();
        return entity;
    }

    public async Task DeleteAsync(T entity)
    {
        _context.Set<T>().Remove(entity);
        await _context.SaveChangesAsync();
    }

    public void AddEntity(T entity)
    {
        // The entity is only tracked; it is written at the next save, such as the unit of work's
        // Complete.
        _context.Set<T>().Add(entity);
    }

    private IQueryable<T> ApplySpecification(ISpecification<T> spec)
    {
        // Unlike GetAsync, specification results stay tracked.
        IQueryable<T> query = _context.Set<T>();
        if (spec.Criteria != null) query = query.Where(spec.Criteria);
        if (spec.OrderBy != null) query = query.OrderBy(spec.OrderBy);
        // If both orderings are set, this one replaces OrderBy instead of adding a second sort
        // key.
        if (spec.OrderByDescending != null) query = query.OrderByDescending(spec.OrderByDescending);
        if (spec.IsPagingEnable) query = query.Skip(spec.Skip).Take(spec.Take);
        // Each include expression in the list adds one Include, applied after paging.
        return spec.Includes.Aggregate(query, (current, include) => current.Include(include));
    }
}
