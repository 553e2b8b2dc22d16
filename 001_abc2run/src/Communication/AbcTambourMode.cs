namespace abc_2_run.Communication
{
    /// <summary>
    /// Режим работы тамбура
    /// </summary>
    internal enum AbcTambourMode
    {
        Unknown,
        Open,
        Close,
        Duty,
    }
}
