#region using
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Редактор для поля <see cref="BoolCustomValue"/>.
    /// </summary>
    sealed class NullableUIBoolEditor : NullableUIEditor<BoolCustomValue>
    {

    }
}
