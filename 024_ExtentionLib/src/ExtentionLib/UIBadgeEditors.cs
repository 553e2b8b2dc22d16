#region using
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Редактор для поля <see cref="CustomIDObjectValue{T}"/> с типом пропуска.
    /// </summary>
    sealed class BadgeTypeEditor : NullableUIEditor<CustomIDObjectValue<SPRObjects.LNLBadgeType>>
    {

    }

    /// <summary>
    /// Редактор для поля <see cref="CustomIDObjectValue{T}"/> со статусом пропуска.
    /// </summary>
    sealed class BadgeStatusEditor : NullableUIEditor<CustomIDObjectValue<SPRObjects.LNLBadgeStatus>>
    {

    }
}
