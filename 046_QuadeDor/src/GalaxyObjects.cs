namespace QuadeDor
{
    /// <summary>
    /// Object type names of the panel integration. Event names elsewhere start with an underscore
    /// so they can be appended to a type name, for example FENTADOR_GROUP with _SET.
    /// </summary>
    internal static class GalaxyObjects
    {
        /// <summary>
        /// Панель ОРБИТЕР
        /// </summary>
        internal const string FENTADOR = "FENTADOR";

        /// <summary>
        /// Группа ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_GROUP = "FENTADOR_GROUP";

        /// <summary>
        /// Клавиатура ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_KEYPAD = "FENTADOR_KEYPAD";

        /// <summary>
        /// Модуль ввода-вывода ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_RIO = "FENTADOR_RIO";

        /// <summary>
        /// Выход модуля ввода-вывода ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_RIO_OUTPUT = "FENTADOR_RIO_OUTPUT";

        /// <summary>
        /// Вход модуля ввода-вывода ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_RIO_ZONE = "FENTADOR_RIO_ZONE";

        /// <summary>
        /// Контроллер ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_DCM = "FENTADOR_DCM";

        /// <summary>
        /// Считыватель контроллера ОРБИТЕР
        /// </summary>
        internal const string FENTADOR_DCM_READER = "FENTADOR_DCM_READER";

        /// <summary>
        /// Матрица
        /// </summary>
        internal const string FENTADOR_MAX = "FENTADOR_MAX";
    }
}
