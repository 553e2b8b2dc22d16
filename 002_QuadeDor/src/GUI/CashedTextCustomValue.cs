/*
 * Offers a dropdown of text choices for a cached-text person field. The choices are the values the
 * same field already holds across all stored persons, plus the descriptor's predefined values,
 * with duplicates removed and the result sorted. The chosen text is written back to the field.
 */
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Класс, подготавливающий выпадающее меню - список предустановленных + кешированных текстов.
    /// </summary>
    class CashedTextCustomValue : CustomUIEditorValue
    {
        internal CashedTextCustomValue(PersonField personField) : base(personField)
        { }

        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // Guards the cast below, so any other descriptor type is rejected before the storage
            // is scanned.
            if (!(PersonFieldInstance.Descriptor is PersonFieldCashedTextDescriptor))
                throw new InvalidOperationException("CashedTextCustomValue. Field descriptor is not PersonFieldCashedTextDescriptor!");

            var cfd = PersonFieldInstance.Descriptor as PersonFieldCashedTextDescriptor;

            // Each stored person must carry a field with the same DBName, since First throws when
            // none matches, and those values must be strings for Cast. Blank and whitespace-only
            // values are dropped.
            List<string> values = CoreSingleton
                                    .Get()
                                    .Storage
                                    .Persons
                                    .Select(p =>
                                        p.Fields.First(f => f.Descriptor.DBName == PersonFieldInstance.Descriptor.DBName).Value)
                                    .Cast<string>()
                                    .Where(
                                        fv => !string.IsNullOrWhiteSpace(fv))
                                    .ToList();

            // Predefined values are added after the blank filter, so they are kept even when
            // blank.
            values.AddRange(cfd.PredefinedPossibleValues.Cast<string>());
            // Example: stored "b", "a", "b", " " and predefined "c", "a" end up as "a", "b", "c"
            // after Distinct and Sort.
            values = values.Distinct().ToList();

            values.Sort();

            var dcb =
                new DroppedCashedValuesComboControl(PersonFieldInstance.Value as String, values,
                    service);
            service.DropDownControl(dcb);
            PersonFieldInstance.Value = dcb.Result;
        }
    }
}
