/*
 * Property-grid type editors for the custom values: each paints a small status icon next to the
 * value, and the drop-down editors hand editing to the value object itself. UIStatusEditor chooses
 * the icon from Status and Options. NullableUIEditor adds drop-down editing by fetching the editor
 * service and calling CustomBaseValue.EditValue, and the sealed classes bind it to each value
 * type. The password editor stands apart, with its own two-icon rule.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace ExtensionLib
{
    internal abstract class UIStatusEditor<T> : UITypeEditor where T: CustomBaseValue
    {
        protected UIStatusEditor()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Icon priority: Invalid first, then read-only and required together, then ElrevexDiff,
        /// and otherwise generic. Example: a required, read-only, empty value shows value_disabled,
        /// since Readonly keeps Invalid off.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            var value = e.Value as CustomBaseValue;

            if (value.Status.HasFlag(ValueStatus.Invalid))
            {
                e.Graphics.DrawImage(Properties.Resources.value_required, e.Bounds);
            }
            else if (value.Options.HasFlag(ValueOptions.Readonly) && value.Options.HasFlag(ValueOptions.Required))
            {
                e.Graphics.DrawImage(Properties.Resources.value_disabled, e.Bounds);
            }
            else if (value.Status.HasFlag(ValueStatus.ElrevexDiff))
            {
                e.Graphics.DrawImage(Properties.Resources.value_elrevex_diff, e.Bounds);
            }
            else { e.Graphics.DrawImage(Properties.Resources.value_generic, e.Bounds); }

            // Removes the icon area from the clip region, so later drawing with this Graphics
            // cannot cover it.
            e.Graphics.ExcludeClip(e.Bounds);
        }
    }

    internal sealed class UIPasswordEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            var value = e.Value as PasswordCustomValue;

            // Generic only until the first edit, since the constructor forces it; after an edit, a
            // non-null entry turns it into ElrevexDiff.
            if(value.Status == ValueStatus.Generic)
            {
                e.Graphics.DrawImage(Properties.Resources.value_unknown, e.Bounds);
            }
            else
            {
                e.Graphics.DrawImage(Properties.Resources.value_elrevex_diff, e.Bounds);
            }

            e.Graphics.ExcludeClip(e.Bounds);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// The value object is edited in place and the same reference is returned, so the grid
        /// keeps the same instance.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            (value as PasswordCustomValue).EditValue(provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService);

            return value;
        }
    }

    internal abstract class NullableUIEditor<T> : UIStatusEditor<T> where T : CustomBaseValue
    {
        protected NullableUIEditor(): base(){}

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Works for any CustomBaseValue, since the concrete drop-down control comes from the
        /// value's own editNullableValue; the same instance is returned.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            (value as CustomBaseValue).EditValue(provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Design.IWindowsFormsEditorService);

            return value;
        }
    }

    /// <summary>
    /// Concrete non-generic editors, one per value class.
    /// </summary>
    internal sealed class NullableUIDateTimeEditor : NullableUIEditor<DateTimeCustomValue> { }

    internal sealed class NullableUIIntNameEditor : NullableUIEditor<IntNameCustomValue> { }

    internal sealed class NullableUIIntEditor : NullableUIEditor<IntCustomValue> { }

    internal sealed class NullableUIBoolEditor : NullableUIEditor<BoolCustomValue> { }

    internal sealed class BadgeTypeEditor : NullableUIEditor<CustomIDObjectValue<SPRObjects.LNLBadgeType>> { }

    internal sealed class BadgeStatusEditor : NullableUIEditor<CustomIDObjectValue<SPRObjects.LNLBadgeStatus>> { }
}
