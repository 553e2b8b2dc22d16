/*
 * Exception that carries a resource message, thrown by rule checkers when a tag, value type or
 * sign is rejected.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class RuleCheckerException : Exception
    {
        public RuleCheckerException(string message) : base(message)
        {
        }
    }
}
