/*
 * Translates a predicate over T into the text of a WHERE clause. Members of the parameter become
 * qualified columns from the supplied map. Other members are evaluated immediately and emitted as
 * literals. Comparisons and AND/OR are emitted inline, with a stack of enclosing logical operators
 * deciding where parentheses go.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace RalroFen.ACE.AceDatabase
{
    class WhereTranslator<T> : ExpressionTranslator
    {
        private readonly IReadOnlyDictionary<MemberInfo, string> _memberColumns;
        /// <summary>
        /// Holds the enclosing AndAlso and OrElse nodes; comparison nodes are never pushed.
        /// </summary>
        private readonly Stack<ExpressionType> _scope;

        internal WhereTranslator(IReadOnlyDictionary<MemberInfo, string> memberColumns)
        {
            if (memberColumns == null)
                throw new ArgumentNullException(nameof(memberColumns));
            _memberColumns = memberColumns;
            _scope = new Stack<ExpressionType>();
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {

            var isLogic = node.NodeType == ExpressionType.AndAlso || node.NodeType == ExpressionType.OrElse;
            var isTieLogic = false;
            if (isLogic)
            {
                // Parentheses are added when the nearest enclosing logical node is AndAlso, whose
                // enum value is below OrElse. So a == 1 && (b == 2 || c == 3) gives "A = 1 AND (B
                // = 2 OR C = 3)", while an AND nested under OR stays bare because AND already
                // binds tighter.
                isTieLogic = _scope.Count > 0 && _scope.Peek() < ExpressionType.OrElse;
                _scope.Push(node.NodeType);
            }
            var left = Visit(node.Left) as ConstantExpression;
            var right = Visit(node.Right) as ConstantExpression;
            if (isLogic)
                _scope.Pop();
            // If either side is a null constant, = and <> become "is" and "is not" against null,
            // and the column is moved to the left. So u.Name == null gives "USERS.NAME is null".
            var isNullComparison = left.Value == null || right.Value == null;
            if (isNullComparison)
            {
                left = left.Value == null ? right : left;
                right = Expression.Constant("null");
            }
            string nodeStr;
            switch (node.NodeType)
            {
                case ExpressionType.Equal:
                    nodeStr = !isNullComparison ? "=" : "is";
                    break;
                case ExpressionType.NotEqual:
                    nodeStr = !isNullComparison ? "<>" : "is not";
                    break;
                case ExpressionType.GreaterThan:
                    nodeStr = ">";
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    nodeStr = ">=";
                    break;
                case ExpressionType.LessThan:
                    nodeStr = "<";
                    break;
                case ExpressionType.LessThanOrEqual:
                    nodeStr = "<=";
                    break;
                case ExpressionType.AndAlso:
                    nodeStr = "AND";
                    break;
                case ExpressionType.OrElse:
                    nodeStr = "OR";
                    break;
                default:
                    throw new NotSupportedException($"Operation '{node.NodeType}' is not supported for translation");
            }

            // Non-string constants such as 18 are formatted here by interpolation, which uses the
            // current culture.
            return Expression.Constant(isTieLogic
                ? $"({left.Value} {nodeStr} {right.Value})"
                : $"{left.Value} {nodeStr} {right.Value}");
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            // A DateTime is emitted quoted in the sortable yyyy-MM-ddTHH:mm:ss form, in invariant
            // culture.
            if (node.Value is DateTime)
                return Expression.Constant($"'{((DateTime)node.Value).ToString("s", CultureInfo.InvariantCulture)}'");
            if ((node.Value is string || node.Value is char) == false)
                return node;
            // Strings and chars are quoted, with embedded single quotes doubled, so O'Neil becomes
            // 'O''Neil'.
            return Expression.Constant($"'{node.Value.ToString().Replace("'", "''")}'"); // ! do not change ['] to ["]
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            switch (node.NodeType)
            {
                case ExpressionType.Convert:
                    // Conversions are dropped, so a comparison on an enum member uses the member
                    // and the numeric constant directly.
                    return Visit(node.Operand);
            }
            return base.VisitUnary(node);
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            if (node.NodeType == ExpressionType.MemberAccess)
            {
                var param = node.Expression as ParameterExpression;
                if (param != null && param.Type == typeof (T))
                {
                    string column;
                    if (!_memberColumns.TryGetValue(node.Member, out column))
                        throw new InvalidOperationException($"No column found for member {node.Member.Name}");

                    return Expression.Constant(column);
                }
                // A captured local, closure field or static member is evaluated here, when Where
                // is called, and then formatted as a literal. Changing the variable later does not
                // change the query.
                var result = Expression.Lambda(node).Compile().DynamicInvoke();
                return VisitConstant(Expression.Constant(result));
            }
            throw createNotSupportedException(node);
        }
    }
}
