#region using

using System;
using System.Drawing;
using System.Drawing.Design;

using DRAREREX.Misc;

using ExtentionLib.Properties;
using System.ComponentModel;

#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Редактор для поля <see cref="PasswordCustomValue"/>.
    /// </summary>
    sealed class UIPasswordEditor : UITypeEditor
    {
        /// <summary>
        /// Задает поддержку отображения пиктограммы для текущего редактируемого поля.
        /// </summary>
        /// <param name="context">Контекст поиска.</param>
        /// <returns><c>true</c>.</returns>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context) => true;

        /// <summary>
        /// Задает отображение пиктограммы поля для текущего редактируемого поля.
        /// </summary>
        /// <param name="e">Информация о требуемом отображении поля.</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            PasswordCustomValue val = e.Value as PasswordCustomValue;
            // Generic means no password has been entered yet; after an edit, CreateMode or a
            // changed value gives ElrevexDiff.
            e.Graphics.DrawImage(val.Status == ValueStatus.Generic ? Resources.value_unknown : Resources.value_elrevex_diff, e.Bounds);
            // Excluding the icon area keeps the grid from painting over the icon.
            e.Graphics.ExcludeClip(e.Bounds);
        }
        
        /// <summary>
        /// Получение стиля отображения редактора для текущего редактируемого поля.
        /// </summary>
        /// <param name="context">Контекст поиска.</param>
        /// <returns><see cref="UITypeEditorEditStyle.DropDown"/>.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;
        
        /// <summary>
        /// Задает отображение редактора поля для текущего редактируемого поля.
        /// </summary>
        /// <param name="context">Контекст поиска.</param>
        /// <param name="provider">Сервис, предоставляетмый <see cref="UITypeEditor"/>.</param>
        /// <param name="value">Текущее значение поля.</param>
        /// <returns>Отредактированное значение поля.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PasswordCustomValue val = value as PasswordCustomValue;
            // The value is changed in place and the same instance is returned to the grid.
            val.EditValue(provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService);
            return value;
        }
    }
}
