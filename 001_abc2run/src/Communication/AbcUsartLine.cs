/*
 * Holds one flag per line; SetConfig passes the object to SetUartLineType when it is set.
 */
namespace abc_2_run.Communication
{
    internal class AbcUsartLine
    {
        internal bool UseLine0 { get; set; }

        internal bool UseLine1 { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcUsartLine()
        {
            UseLine0 = false;
            UseLine1 = false;
        }
    }
}
