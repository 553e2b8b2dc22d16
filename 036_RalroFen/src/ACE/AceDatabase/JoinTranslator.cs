/*
 * Turns a two-parameter predicate over T and its base type into FROM-clause text that appends a
 * join with the base table. Only one equality between direct members of the two parameters is
 * accepted. Each side becomes a qualified column, and any other shape throws
 * NotSupportedException.
 */
using System;
using System.Linq.Expressions;

namespace RalroFen.ACE.AceDatabase
{
    class JoinTranslator<T, TBase> : ExpressionTranslator
    {
        private readonly AceQueryModel<T> _model;
        private readonly AceQueryModel<TBase> _baseModel;
        /// <summary>
        /// Holds the FROM text built so far. The join is appended to it, so successive joins chain
        /// onto one string.
        /// </summary>
        private readonly string _currentQuery;

        internal JoinTranslator(AceQueryModel<T> model, AceQueryModel<TBase> baseModel, string currentQuery)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (baseModel == null)
                throw new ArgumentNullException(nameof(baseModel));
            if (currentQuery == null)
                throw new ArgumentNullException(nameof(currentQuery));
            _model = model;
            _baseModel = baseModel;
            _currentQuery = currentQuery;
        }

        /// <summary>
        /// Only a single equality is allowed, so &amp;&amp; or any other operator throws and a join
        /// condition has exactly one comparison.
        /// </summary>
        protected override Expression VisitBinary(BinaryExpression node)
        {
            if (node.NodeType != ExpressionType.Equal)
                throw new NotSupportedException($"Operation '{node.NodeType}' is not supported for translation");
            var left = Visit(node.Left) as ConstantExpression;
            var right = Visit(node.Right) as ConstantExpression;
            return Expression.Constant($"{left.Value} = {right.Value}");
        }

        protected override Expression VisitLambda<TLambda>(Expression<TLambda> node)
        {
            // Only a lambda typed exactly as Func<T, TBase, bool> is translated.
            if (node is Expression<Func<T, TBase, bool>>)
            {
                var str = ((ConstantExpression)base.VisitLambda(node)).Value;
                // For example, with current text ORDERS, base table ENTITYS and (o, e) => o.Id ==
                // e.Id, the result is "ORDERS join ENTITYS on ORDERS.ID = ENTITYS.ID".
                return Expression.Constant($"{_currentQuery} join {_baseModel.Table} on {str}");
            }
            throw createNotSupportedException(node);
        }

        /// <summary>
        /// Resolves a member of either parameter to its qualified column through that parameter's
        /// model. Constants, captured values and nested member chains throw.
        /// </summary>
        protected override Expression VisitMember(MemberExpression node)
        {
            if (node.NodeType == ExpressionType.MemberAccess)
            {
                var param = node.Expression as ParameterExpression;
                if (param != null)
                {
                    if (param.Type == typeof (T))
                    {
                        return Expression.Constant(_model.GetMemberColumn(node.Member));
                    }
                    if (param.Type == typeof (TBase))
                    {
                        return Expression.Constant(_baseModel.GetMemberColumn(node.Member));
                    }
                }
            }
            throw createNotSupportedException(node);
        }
    }
}
