/*
 * Lets a combo-type person field be picked from its descriptor's fixed list of possible values in
 * a dropdown, then stores the control's result in the field.
 */
using System;
using System.Linq;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    class ComboPredefinedCustomValue : CustomUIEditorValue
    {
        internal ComboPredefinedCustomValue(PersonField personComboField) : base(personComboField)
        { }

        internal override void EditValue(IWindowsFormsEditorService service)
        {
            if (!(PersonFieldInstance.Descriptor is PersonFieldComboDescriptor))
                throw new InvalidOperationException("ComboPredefinedCustomValue. Field descriptor is not PersonFieldComboDescriptor!");

            // A current value that is not a string is passed as null.
            var dcb = new DroppedValuesComboControl(PersonFieldInstance.Value as String,
                        (PersonFieldInstance.Descriptor as PersonFieldComboDescriptor).
                            PossibleValues.ToArray(), service);
            // Blocks until the dropdown closes; Result is read only afterwards.
            service.DropDownControl(dcb);
            PersonFieldInstance.Value = dcb.Result;
        }
    }
}
