using Britevex.Analiza.App.Domain.Abstractions.Data;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Britevex.Analiza.App.Application.Specifications {
    /// <summary>
    /// A Specification that holds the criteria to make the query.
    /// By default the Includes are empty, because a join is not mandatory to execute the query.
    /// </summary>
    /// <typeparam name="T">The type of the root entity of the query</typeparam>
    public class BaseSpecification<T> : ISpecification<T> {

        public List<Expression<Func<T, object>>> Includes { get; } =
            new List<Expression<Func<T, object>>>();

        public BaseSpecification() {
        }
        public BaseSpecification(Expression<Func<T, bool>> criteria) {
            Criteria = criteria;
        }

        public Expression<Func<T, bool>> Criteria { get; }

        #region - Order By !!
        public Expression<Func<T, object>> OrderBy { get; private set; }

        public Expression<Func<T, object>> OrderByDescending { get; private set; }

        protected void AddOrderBy(Expression<Func<T, object>> orderByExpression) {
            OrderBy = orderByExpression;
        }
        protected void AddOrderByDescending(Expression<Func<T, object>> orderByDescExpression) {
            OrderByDescending = orderByDescExpression;
        }
        #endregion

        #region - Paging
        public int Take { get; private set; }
        public int Skip { get; private set; }

        protected void ApplyPaging(int skip, int take) {
            Skip = skip;
            Take = take;
            IsPagingEnable = true;
        }
        public bool IsPagingEnable { get; private set; } = false;
        #endregion

        protected void AddInclude(Expression<Func<T, object>> includeExpression) {
            Includes.Add(includeExpression);
        }
    }
}
