using CSharpRunUtils.IntellectTree;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    /// <summary>
    /// Интерфейс, предосталяющий функциональные возможности для проверки данных по условию.
    /// </summary>
    internal interface IRuleChecker
    {
        /// <summary>
        /// Выполняет проверку данных по условию.
        /// </summary>
        /// <param name="bacnetValue">Проверяемые данные.</param>
        /// <param name="ruleSign">Знак условия.</param>
        /// <param name="ruleValue">Значения условия.</param>
        bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue);
    }
}
