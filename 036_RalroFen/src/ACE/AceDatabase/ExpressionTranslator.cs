/*
 * Base for visitors that reduce a lambda to one string constant holding SQL text. Translate visits
 * only the lambda body, skipping the parameters, and requires the result to be a
 * ConstantExpression with a string value. A NotSupportedException passes through unchanged. Any
 * other failure is wrapped in one that names the concrete translator and the expression.
 */
using System;
using System.Linq.Expressions;

namespace RalroFen.ACE.AceDatabase
{
    abstract class ExpressionTranslator<T> : ExpressionTranslator
    {

    }

    abstract class ExpressionTranslator : ExpressionVisitor
    {
        internal string Translate(LambdaExpression exp) {

            try
            {
                var expr = Visit(exp) as ConstantExpression;
                if (expr == null || !(expr.Value is string))
                    throw new Exception("Translation error. Result is not a ConstantExpression or it's value is not a string");
                return expr.Value as string;
            }
            catch (NotSupportedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw createNotSupportedException(exp, ex);
            }
        }

        protected override Expression VisitLambda<TLambda>(Expression<TLambda> node)
        {
            return base.Visit(node.Body);
        }

        protected NotSupportedException createNotSupportedException(Expression node, Exception innerException = null)
        {
            return new NotSupportedException($"{GetType().Name} is unable to translate {node}", innerException);
        }
    }
}
