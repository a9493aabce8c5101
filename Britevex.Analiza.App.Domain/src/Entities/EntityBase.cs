/*
 * Common base of the local database entities; IUnitOfWorkAnaliza.Repository<T> takes it as its
 * constraint.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public abstract class EntityBase
{
}
