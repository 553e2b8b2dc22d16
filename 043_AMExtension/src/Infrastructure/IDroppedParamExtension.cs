using AM.Extension.GUI;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// IDroppedParamExtension - Сложный параметр
    /// </summary>
    /// <remarks>Для компонентов разработки значений параметров (представлено Сложным параметром).</remarks>
    public interface IDroppedParamExtension : IParamExtension
    {
        /// <summary>
        /// The control must call closeDelegate when it finishes so the host can close the
        /// drop-down.
        /// </summary>
        DroppedCustomExtControl GetExtensionDropDownControl(string paramName, object paramCurrentValue, OnDropDownActionCompleted closeDelegate, ICoreConnector coreConnector);
    }

    /// <summary>
    /// Called with no arguments; takes no result.
    /// </summary>
    public delegate void OnDropDownActionCompleted();
}
