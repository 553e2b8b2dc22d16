namespace abc_2_run.Communication
{
    /// <summary>
    /// Режим работы прохода
    /// </summary>
    internal enum AbcReaderMode
    {
        Unknown,
        Duty,
        Open,
        Close,
    }
}
