/*
 * Provides the shared save path for edit dialogs that produce storage objects. Derived forms
 * supply the edited object through GetResult. OnSave first rejects it if any of its text options
 * contain restricted characters. It then looks for another stored object of the same kind with the
 * same name. Only when neither check fails does it close the dialog with an OK result, and
 * GetResult is called once by each of the two checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.StorageObjects;

using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    abstract class ModifyFormBase : VolatileDataBaseForm
    {
        /// <summary>
        /// The base version throws, so any derived form that reaches OnSave or
        /// checkBadTextFieldsWithMessageBox must override this.
        /// </summary>
        internal virtual StorageObject GetResult()
        {
            throw new NotImplementedException();
        }

        internal virtual List<StorageObject> GetResults()
        {
            throw new NotImplementedException();
        }

        internal virtual bool MultiModify
        {
            get { return false; }
        }

        internal virtual Dictionary<string, object> GetExtentionResult()
        {
            return null;
        }

        /// <summary>
        /// Shows a single warning listing every option name reported as holding restricted
        /// characters, one per carriage return, and returns true only when that list is empty so
        /// the caller can stop on false.
        /// </summary>
        protected bool checkBadTextFieldsWithMessageBox()
        {
            List<string> optionsWithBadSimbols = GetResult().GetOptionsWithRestrictionCharacters();

            if (optionsWithBadSimbols.Count > 0)
            {
                System.Windows.Forms.MessageBox.Show(
                   string.Format("{0}\r{1}",
                        Resources.GUILogicRestrictedCharactersWraning,
                        string.Join("\r", optionsWithBadSimbols)),
                    Resources.GUILogicActionDecline,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
            }

            return optionsWithBadSimbols.Count == 0;
        }

        protected virtual void OnSave(object sender, EventArgs e)
        {
            if (!checkBadTextFieldsWithMessageBox()) return;

            var resultObject = GetResult();
            var storage = CoreSingleton.Get().Storage;
            StorageObject conflictNameObject = null;

            // Name uniqueness is checked only within the collection matching the object's runtime
            // type; for a type not listed here conflictNameObject stays null and the save proceeds
            // with no name check.
            if (resultObject is Timezone)
            {
                conflictNameObject = storage.TimeZones.FirstOrDefault(t => t.Name == resultObject.Name);
            }
            else if (resultObject is AccessLevel)
            {
                conflictNameObject = storage.AccessLevels.FirstOrDefault(al => al.Name == resultObject.Name);
            }
            else if (resultObject is Department)
            {
                conflictNameObject = storage.Departments.FirstOrDefault(d => d.Name == resultObject.Name);
            }
            else if (resultObject is CoreArea)
            {
                conflictNameObject = storage.Areas.FirstOrDefault(a => a.Name == resultObject.Name);
            }
            else if (resultObject is CoreRegion)
            {
                conflictNameObject = storage.Regions.FirstOrDefault(r => r.Name == resultObject.Name);
            }
            else if (resultObject is WTSchedule)
            {
                conflictNameObject = storage.WTSchedules.FirstOrDefault(r => r.Name == resultObject.Name);
            }
            else if (resultObject is WTScheme)
            {
                conflictNameObject = storage.WTSchemes.FirstOrDefault(r => r.Name == resultObject.Name);
            }
            else if (resultObject is WTPeriod)
            {
                conflictNameObject = storage.WTPeriods.FirstOrDefault(r => r.Name == resultObject.Name);
            }
            else if (resultObject is WTDocument)
            {
                conflictNameObject = storage.WTDocuments.FirstOrDefault(r => r.Name == resultObject.Name);
            }
            else if (resultObject is WTHoliday)
            {
                conflictNameObject = storage.WTHolidays.FirstOrDefault(r => r.Name == resultObject.Name);
            }
            else if (resultObject is CustomIdentifier)
            {
                // Custom identifiers must also match on CoreType, so two identifiers may share a
                // name when their CoreType differs.
                conflictNameObject = storage.CustomIdentifiers.FirstOrDefault(cii => cii.CoreType == resultObject.CoreType && cii.Name == resultObject.Name);
            }

            // A match carrying the same CoreId is the edited object itself. For example, re-saving
            // department 5 named Sales finds department 5 and goes on, while a new department
            // named Sales is refused with a message citing id 5.
            if (conflictNameObject != null && conflictNameObject.CoreId != resultObject.CoreId)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.GUICommonNameExistsFmt, conflictNameObject.Title, conflictNameObject.CoreId));
                return;
            }

            // Setting DialogResult before Close lets the ShowDialog caller see OK; every earlier
            // return leaves the form open for corrections.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
    }
}
