using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    /// <summary>
    /// UITypeEditor для значений <see cref="CustomUIEditorValue"/>,
    /// редактируемых в выпадающем окне.
    /// </summary>
    internal sealed class CustomUIEditor : DefaultUIEditor
    {
        /// <summary>
        /// DropDown gives the grid an arrow button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public CustomUIEditor(bool changed, bool required, bool valid) : base(changed, required, valid)
        { }

        /// <summary>
        /// Запуск редактирования значения через службу IWindowsFormsEditorService
        /// с последующим уведомлением об изменении поля.
        /// </summary>
        /// <param name="context">Контекст вызова редактора.</param>
        /// <param name="provider">Провайдер сервисов, у которого запрашивается IWindowsFormsEditorService.</param>
        /// <param name="value">Отображаемый в PropertyGrid'е объект.</param>
        /// <returns>Тот же объект значения.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The same value object is returned, so the grid keeps showing it. The change lives in
            // the person field, and the notification after editing tells listeners about it.
            var cel = value as CustomUIEditorValue;
            var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            cel.EditValue(edSvc);

            cel.NotifyFieldChanged();
            return value;
        }
    }
}
