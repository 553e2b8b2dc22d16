using AM.Extension.GUI;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// IDialogParamExtension - Параметр по кнопке из списка
    /// </summary>
    /// <remarks>Для компонентов разработки значений параметров через диалоговое окно (представлено Параметром по кнопке из списка с передачей формы по кнопке).</remarks>
    public interface IDialogParamExtension : IParamExtension
    {
        /// <summary>
        /// Builds a dialog that edits the current parameter value; the connector lets it query the
        /// core.
        /// </summary>
        CustomExtDialogForm GetExtensionDialogForm(string paramName, object paramCurrentValue, ICoreConnector coreConnector);
    }
}
