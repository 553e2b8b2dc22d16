#region using
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Редактор для поля <see cref="IntNameCustomValue"/>.
    /// </summary>
    sealed class NullableUIIntNameEditor : NullableUIEditor<IntNameCustomValue>
    {

    }

    /// <summary>
    /// Редактор для поля <see cref="IntCustomValue"/>.
    /// </summary>
    sealed class NullableUIIntEditor : NullableUIEditor<IntCustomValue>
    {

    }
}
