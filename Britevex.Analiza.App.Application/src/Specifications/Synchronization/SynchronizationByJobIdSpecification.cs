/*
 * Specification that selects Sincronizacion records whose IdSincronizacionAnaliza equals the given
 * job id.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Application.Specifications.Synchronization;

public class SynchronizationByJobIdSpecification(string jobId) : BaseSpecification<Sincronizacion>(x => x.IdSincronizacionAnaliza == jobId){ }
