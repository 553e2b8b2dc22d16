#region using


using ExtentionLib.Properties;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Редактор для поля <see cref="DateTimeCustomValue"/>.
    /// </summary>
    sealed class NullableUIDateTimeEditor : NullableUIEditor<DateTimeCustomValue>
    {

    }
}
