namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    /// <summary>
    /// Интерфейс, предоставляющий функциональные возможности для получения состояния индикатора.
    /// </summary>
    internal interface IIndicator
    {
        /// <summary>
        /// Выполняет получение состояния индикатора по переданным данными.
        /// </summary>
        /// <param name="bacnetValue">Данные.</param>
        /// <param name="minValue">Минимальное значение условия.</param>
        /// <param name="maxValue">Максимальное значения условия.</param>
        /// <returns>Состояния индикатора.</returns>
        int GetValue(object bacnetValue, string minValue, string maxValue);
    }
}
