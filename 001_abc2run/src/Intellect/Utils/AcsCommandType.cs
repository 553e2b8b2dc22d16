namespace abc_2_run.Intellect.Utils
{
    /// <summary>
    /// Тип команда пользователя для контроллера АБС.
    /// </summary>
    internal enum AcsCommandType
    {
        WriteAll,
        AddTimeZone,
        RemoveTimeZone,
        UpdateTimeZone,
        AddAcceessLevel,
        RemoveAcceessLevel,
        UpdateAcceessLevel,
        AddCard,
        RemoveCard,
    }
}
