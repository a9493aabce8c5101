/*
 * Specification over Sesion. The parameterless form sets no criteria, and the email form matches
 * sessions whose Email equals the value.
 */
using Britevex.Analiza.App.Domain.Entities;
using System.Linq.Expressions;

namespace Britevex.Analiza.App.Application.Specifications.Sesiones {
    public class SesionSpecification : BaseSpecification<Sesion> {
         public SesionSpecification() {
        }

        public SesionSpecification(string email)
        : base(x => x.Email == email )
        {
        }
    }
}
