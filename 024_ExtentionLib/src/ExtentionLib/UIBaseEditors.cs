#region using

using System;
using System.Drawing;
using System.Drawing.Design;

using ExtentionLib.Properties;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Абстракция <see cref="UITypeEditor"/> для полей, представленных в генерируемом интерфейсе.
    /// </summary>
    /// <typeparam name="T">Тип представляемого значения.</typeparam>
    abstract class UIStatusEditor<T> : UITypeEditor where T : CustomBaseValue
    {
        /// <summary>
        /// Задает поддержку отображения пиктограммы для текущего редактируемого поля.
        /// </summary>
        /// <param name="context">Контекст поиска.</param>
        /// <returns><c>true</c>.</returns>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context) => true;

        /// <summary>
        /// Задает отображение пиктограммы поля для текущего редактируемого поля.
        /// </summary>
        /// <param name="e">Информация о требуемом отображении поля.</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            CustomBaseValue val = e.Value as CustomBaseValue;

            // Invalid takes priority over every other icon.
            if (val.Status.HasFlag(ValueStatus.Invalid))
                e.Graphics.DrawImage(Resources.value_required, e.Bounds);
            else
            {
                // A field that is both read-only and required gets the disabled icon, even if its
                // value differs from the initial one.
                if (val.Options.HasFlag(ValueOptions.Readonly) && val.Options.HasFlag(ValueOptions.Required))
                    e.Graphics.DrawImage(Resources.value_disabled, e.Bounds);
                else if (val.Status.HasFlag(ValueStatus.ElrevexDiff))
                    e.Graphics.DrawImage(Resources.value_elrevex_diff, e.Bounds);
                else
                    e.Graphics.DrawImage(Resources.value_generic, e.Bounds);
            }

            // Excluding the icon area keeps the grid from painting over the icon afterwards.
            e.Graphics.ExcludeClip(e.Bounds);
        }    
    }

    /// <summary>
    /// Абстракция <see cref="UITypeEditor"/> для полей, представленных в генерируемом интерфейсе.
    /// </summary>
    /// <typeparam name="T">Тип представляемого значения.</typeparam>
    abstract class NullableUIEditor<T> : UIStatusEditor<T> where T : CustomBaseValue
    {
        /// <summary>
        /// Получение стиля отображения редактора для текущего редактируемого поля.
        /// </summary>
        /// <param name="context">Контекст поиска.</param>
        /// <returns><see cref="UITypeEditorEditStyle.DropDown"/>.</returns>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) => 
            UITypeEditorEditStyle.DropDown;
        
        /// <summary>
        /// Задает отображение редактора поля для текущего редактируемого поля.
        /// </summary>
        /// <param name="context">Контекст поиска.</param>
        /// <param name="provider">Сервис, предоставляетмый <see cref="UITypeEditor"/>.</param>
        /// <param name="value">Текущее значение поля.</param>
        /// <returns>Отредактированное значение поля.</returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The same object is returned after editing in place, so the grid keeps the existing
            // instance and learns of the change through ValueChanged.
            CustomBaseValue val = value as CustomBaseValue;
            val.EditValue(provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService);
            return value;
        }
    }
}
