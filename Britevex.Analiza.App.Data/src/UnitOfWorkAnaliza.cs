/*
 * Gives callers one shared database context through typed repositories that are created the first
 * time they are read, plus a generic repository cache built by reflection. Every repository wraps
 * the same context, so changes made through any of them are saved together by Complete. Complete
 * returns the affected row count, or -1 after logging which entries were still pending. Dispose
 * releases the context, which ends the use of every repository handed out.
 */
using System.Collections;
using Britevex.Analiza.App.Data.Repositories;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Data
{
    public class UnitOfWorkAnaliza : IUnitOfWorkAnaliza, IDisposable
    {
        /// <summary>
        /// Lazily created cache for Repository&lt;TEntity&gt;, keyed by the entity's simple type
        /// name rather than its full name.
        /// </summary>
        private Hashtable? _repositories;
        private readonly BritevexAnalizaDbContext _context;
        private readonly ILoggerFactory _loggerFactory;

        public ISesionRepository SesionRepository
        {
            get
            {
                // The ??= builds the repository only on the first read; later reads return that
                // same instance over the shared _context.
                return _sesionRepository ??= new SesionRepository(_context);
            }
        }

        public IMetadataFileRepository MetadataFileRepository => _metadataFileRepository ??= new MetadataFileRepository(_context);
        public IIntegrationFileRepository IntegrationFileRepository => _integrationFileRepository ??= new IntegrationFileRepository(_context);
        public ISincronizacionRepository SincronizacionRepository => _sincronizacionRepository ??= new SincronizacionRepository(_context);
        /// <summary>
        /// Only the Docs and Detalle repositories also receive a logger, which is built from the
        /// injected factory when the property is first read.
        /// </summary>
        public ISincronizacionDocsRepository SincronizacionDocsRepository => _sincronizacionDocsRepository ??= new SincronizacionDocsRepository(_context, _loggerFactory.CreateLogger<SincronizacionDocsRepository>());
        public ISincronizacionDetalleRepository SincronizacionDetalleRepository => _sincronizacionDetalleRepository ??= new SincronizacionDetalleRepository(_context, _loggerFactory.CreateLogger<SincronizacionDetalleRepository>());
        public ISincronizacionSummaryRepository SincronizacionSummaryRepository => _sincronizacionSummaryRepository ??= new SincronizacionSummaryRepository(_context);
        public ILastFilesUploadedRepository LastFilesUploadedRepository => _lastFilesUploadedRepository ??= new LastFilesUploadedRepository(_context);

        public ILastUploadExecutionSummaryRepository LastUploadExecutionSummaryRepository => _lastUploadExecutionSummaryRepository ??= new LastUploadExecutionSummaryRepository(_context);

        public IPolizaOutboxRepository PolizaOutboxRepository => _polizaOutboxRepository ??= new PolizaOutboxRepository(_context);

        public ICfdiSyncCursorRepository CfdiSyncCursorRepository => _cfdiSyncCursorRepository ??= new CfdiSyncCursorRepository(_context);

        public UnitOfWorkAnaliza(BritevexAnalizaDbContext context, ILoggerFactory loggerFactory)
        {
            _context = context;
            _loggerFactory = loggerFactory;
        }

        public BritevexAnalizaDbContext BritevexAnalizaDbContext
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Every exception from saving is caught here, so callers must check for -1 instead of
        /// expecting an exception to propagate.
        /// </summary>
        public async Task<int> Complete()
        {
            try
            {
                return await _context.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Diagnóstico: registrar QUÉ entidades quedaron sucias cuando se traga un fallo
                // de guardado (SQLITE_BUSY u otro). Sin este log, el fallo es invisible y los
                // cambios se pierden en silencio.
                try
                {
                    // Only Added, Modified and Deleted entries are counted, grouped by entity type
                    // and state; for example, two added Sesion entries produce "Sesion:Addedx2",
                    // and the groups are joined with commas.
                    var pendientes = string.Join(", ", _context.ChangeTracker.Entries()
                        .Where(e => e.State == Microsoft.EntityFrameworkCore.EntityState.Added
                                 || e.State == Microsoft.EntityFrameworkCore.EntityState.Modified
                                 || e.State == Microsoft.EntityFrameworkCore.EntityState.Deleted)
                        .GroupBy(e => $"{e.Entity.GetType().Name}:{e.State}")
                        .Select(g => $"{g.Key}x{g.Count()}"));
                    // The logger is created from the factory only when a save fails, not stored as
                    // a field.
                    _loggerFactory.CreateLogger<UnitOfWorkAnaliza>().LogError(ex,
                        "[UOW] SaveChanges FALLÓ y devuelve -1. Entidades pendientes: {Entidades}. " +
                        "Los cambios siguen rastreados: el próximo Complete() reintentará guardarlos.",
                        string.IsNullOrEmpty(pendientes) ? "(ninguna)" : pendientes);
                }
                catch { }
                // The empty inner catch means a failure while building or writing the log can
                // never replace this return value.
                return -1;
            }
        }

        public void Dispose()
        {
            // All cached and typed repositories share this context, so none of them can be used
            // after disposal.
            _context.Dispose();
        }

        public IAsyncRepository<TEntity> Repository<TEntity>() where TEntity : EntityBase
        {
            if (_repositories == null)
                _repositories = new Hashtable();

            // Using the name as the key means repeated calls for the same TEntity return the one
            // cached instance.
            var type = typeof(TEntity).Name;

            if (!_repositories.ContainsKey(type))
            {
                var repositoryType = typeof(RepositoryAnalizaBase<>);
                // Activator builds RepositoryAnalizaBase<TEntity> with _context as its only
                // constructor argument, so that generic type needs a matching constructor.
                var repositoryInstance =
                    Activator.CreateInstance(repositoryType
                            .MakeGenericType(typeof(TEntity)), _context);

                _repositories.Add(type, repositoryInstance);
            }

            // The cast requires RepositoryAnalizaBase<TEntity> to implement
            // IAsyncRepository<TEntity>; otherwise it throws InvalidCastException.
            return (IAsyncRepository<TEntity>)_repositories[type]!;
        }

        /// <summary>
        /// Backing fields for the typed repository properties; each stays null until its property
        /// is first read.
        /// </summary>
        private ISesionRepository? _sesionRepository;
        private IMetadataFileRepository? _metadataFileRepository;
        private IIntegrationFileRepository? _integrationFileRepository;
        private ISincronizacionRepository? _sincronizacionRepository;
        private ISincronizacionDocsRepository? _sincronizacionDocsRepository;
        private ISincronizacionDetalleRepository? _sincronizacionDetalleRepository;
        private ISincronizacionSummaryRepository? _sincronizacionSummaryRepository;
        private ILastFilesUploadedRepository? _lastFilesUploadedRepository;
        private ILastUploadExecutionSummaryRepository? _lastUploadExecutionSummaryRepository;
        private IPolizaOutboxRepository? _polizaOutboxRepository;
        private ICfdiSyncCursorRepository? _cfdiSyncCursorRepository;
    }
}
