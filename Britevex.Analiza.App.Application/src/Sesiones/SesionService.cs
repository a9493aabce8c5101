/*
 * Stores a login identity as JSON in a session row keyed by email and reads it back.
 * GetSessionAsync loads a session through the default specification and returns null when it is
 * missing or expired. LogoutSessionAsync deletes the row for an email. SaveSessionAsync updates or
 * inserts that row inside its own DI scope, serialized by a process-wide semaphore. If a save hits
 * a UNIQUE constraint error, it retries once as an update.
 */
using Britevex.Analiza.App.Application.Specifications.Sesiones;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Auth;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.App.Application.Sesiones
{
    public class SesionService : ISessionService
    {
        private readonly IUnitOfWorkAnaliza _unitOfWorkAnaliza;
        private readonly ILogger<SesionService> _logger;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Static, so it is shared by every instance in the process and only one SaveSessionAsync
        /// runs at a time; it does not coordinate separate processes, which is why the
        /// UNIQUE-constraint retry exists.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new(1, 1);

        public SesionService(IUnitOfWorkAnaliza unitOfWorkAnaliza, ILogger<SesionService> logger, IServiceProvider serviceProvider)
        {
            _unitOfWorkAnaliza = unitOfWorkAnaliza;
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        public async Task<IdentityBritevex?> GetSessionAsync()
        {
            // Which row the parameterless specification selects is decided inside
            // SesionSpecification, not here.
            var spec = new SesionSpecification();
            var sesion = await _unitOfWorkAnaliza.SesionRepository.GetByIdWithSpec(spec);
            if (sesion != null)
            {
                var identity = JsonConvert.DeserializeObject<IdentityBritevex>(sesion.IdentidadBritevexJson);
                // Compared against local time; an expiration equal to now still counts as valid,
                // and an expired row is left in the store.
                if (identity.Expiration < DateTime.Now)
                    return null;

                return identity;
            }
            return null;
        }

        public async Task<bool> LogoutSessionAsync(string email)
        {
            var spec = new SesionSpecification(email);
            var sesion = await _unitOfWorkAnaliza.SesionRepository.GetByIdWithSpec(spec);
            if (sesion != null)
            {
                await _unitOfWorkAnaliza.SesionRepository.DeleteAsync(sesion);
                // Complete() >= 0 counts zero affected rows as success, so false comes only from
                // finding no session.
                return await _unitOfWorkAnaliza.Complete() >= 0;
            }
            return false;
        }

        public async Task<bool> SaveSessionAsync(IdentityBritevex identityBritevex)
        {
            await _semaphore.WaitAsync();
            try
            {
                // A fresh scope gives this save its own unit of work instead of the injected
                // _unitOfWorkAnaliza; the scope is disposed when the try block exits.
                using var scope = _serviceProvider.CreateScope();
                var scopedUow = scope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>();

                var spec = new SesionSpecification(identityBritevex.Email);
                var sesion = await scopedUow.SesionRepository.GetByIdWithSpec(spec);

                if (sesion != null)
                {
                    // An existing row gets its access time, JSON and expiration refreshed, and
                    // TotalSesiones grows by one, for example 3 becomes 4; FechaCreacion is left
                    // unchanged.
                    sesion.UltimoAccesso = DateTime.Now;
                    sesion.IdentidadBritevexJson = JsonConvert.SerializeObject(identityBritevex);
                    sesion.FechaExpiracion = identityBritevex.Expiration;
                    sesion.TotalSesiones += 1;
                    await scopedUow.SesionRepository.UpdateAsync(sesion);
                    return await scopedUow.Complete() >= 0;
                }

                // Only a new row sets FechaCreacion, and its session count starts at 1.
                var newSession = new Domain.Entities.Sesion
                {
                    UltimoAccesso = DateTime.Now,
                    IdentidadBritevexJson = JsonConvert.SerializeObject(identityBritevex),
                    FechaExpiracion = identityBritevex.Expiration,
                    FechaCreacion = DateTime.Now,            
                    Email = identityBritevex.Email,
                    TotalSesiones = 1
                };
                await scopedUow.SesionRepository.AddAsync(newSession);
                return await scopedUow.Complete() >= 0;
            }
            catch (Exception ex)
            {
                // Si error es por UNIQUE constraint (race condition/double token), reintentar actualizar
                if (ex.Message.Contains("UNIQUE constraint") || ex.InnerException?.Message.Contains("UNIQUE constraint") == true)
                {
                    // Reintentar – otra request ya insertó, ahora busca para actualizar
                    try
                    {
                        // The retry runs in another new scope rather than reusing the unit of work
                        // whose save just failed.
                        using var retryScope = _serviceProvider.CreateScope();
                        var retryUow = retryScope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>();

                        var retrySpec = new SesionSpecification(identityBritevex.Email);
                        var retrySesion = await retryUow.SesionRepository.GetByIdWithSpec(retrySpec);

                        // If the retry still finds no row, control falls through to the error log
                        // below and false is returned.
                        if (retrySesion != null)
                        {
                            retrySesion.UltimoAccesso = DateTime.Now;
                            retrySesion.IdentidadBritevexJson = JsonConvert.SerializeObject(identityBritevex);
                            retrySesion.FechaExpiracion = identityBritevex.Expiration;
                            retrySesion.TotalSesiones += 1;
                            await retryUow.SesionRepository.UpdateAsync(retrySesion);
                            return await retryUow.Complete() >= 0;
                        }
                    }
                    catch
                    {
                        // Any exception in the retry is logged only as a warning with the email,
                        // and the first exception is not logged.
                        _logger.LogWarning("Race condition al guardar sesión para {Email}, retry falló", identityBritevex.Email);
                        return false;
                    }
                }

                // Non-UNIQUE failures are logged with the exception and reported as false instead
                // of being rethrown.
                _logger.LogError(ex, "Error al guardar sesión para {Email}", identityBritevex.Email);
                return false;
            }
            finally
            {
                // Released in finally, so every return path inside try and catch frees the
                // semaphore.
                _semaphore.Release();
            }
        }       
    }
}
