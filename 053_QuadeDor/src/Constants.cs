namespace QuadeDor
{
    /// <summary>
    /// Типы каналов общения, используемые модулем.
    /// </summary>
    internal enum ChannelType
    {
        /// <summary>
        /// TCP.
        /// </summary>
        Tcp,
        /// <summary>
        /// RTU.
        /// </summary>
        Rtu
    };
    /// <summary>
    /// Ширина байта данных COM-порта.
    /// </summary>
    internal enum RtuDataBits
    {
        /// <summary>
        /// 7 бит.
        /// </summary>
        Size7 = 7,
        /// <summary>
        /// 8 бит.
        /// </summary>
        Size8 = 8
    }
    /// <summary>
    /// Формат хранения целых чисел в регистрах.
    /// </summary>
    internal enum ByteDirection
    {
        /// <summary>
        /// Младший бит слева.
        /// </summary>
        LittleEndian,
        /// <summary>
        /// Старший бит слева.
        /// </summary>
        BigEndian
    }
    /// <summary>
    /// Паритет COM-порта.
    /// </summary>
    internal enum RtuParity
    {
        /// <summary>
        /// Нет паритета.
        /// </summary>
        None,
        /// <summary>
        /// Нечетный паритет.
        /// </summary>
        Odd,
        /// <summary>
        /// Четный паритет.
        /// </summary>
        Even
    }
    /// <summary>
    /// Количество стоповых бит COM-порта.
    /// </summary>
    internal enum RtuStopBits
    {
        /// <summary>
        /// 1 стоп бит.
        /// </summary>
        One = 10,
        /// <summary>
        /// 1.5 стоп бита.
        /// </summary>
        OnePointFive = 15,
        /// <summary>
        /// 2 стоп бита.
        /// </summary>
        Two = 20
    }
    /// <summary>
    /// Режим работы с регистрами.
    /// </summary>
    internal enum UseModes
    {
        /// <summary>
        /// Не использовать.
        /// </summary>
        None,
        /// <summary>
        /// Состоянием.
        /// </summary>
        State,
        /// <summary>
        /// Событием.
        /// </summary>
        Event,
        /// <summary>
        /// Состоянием и событием.
        /// </summary>
        Both
    }
    /// <summary>
    /// Формат представления целого числа.
    /// </summary>
    internal enum ValueFormat
    {
        /// <summary>
        /// Бинарный.
        /// </summary>
        Bin,
        /// <summary>
        /// Десятичный.
        /// </summary>
        Dec,
        /// <summary>
        /// Шестнадцатеричный.
        /// </summary>
        Hex
    }
}
