/*
 * Provides base forms that remember their client size between openings, keyed by a per-form GUID.
 * On closing, createViewParams captures the current state and it is stored;
 * applyGUIParamsAndGetSize looks it up later, lets subclasses apply extra saved settings through
 * applyGUIParamsEx, and returns the size to use. Escape and OnCancel both close the form with a
 * Cancel result, and SearchFormBase fixes the key at construction and adds search entry points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using AM.GUI.Theme;

namespace QuadeDor.GUI
{
    internal abstract class VolatileDataBaseForm : ColorizedForm
    {
        protected abstract Guid formGuid { get; }
        protected abstract Size defaultFormClienSize { get; }

        virtual protected void applyGUIParamsEx(ViewGUIParamsBase guiParams)
        {
        }

        protected Size applyGUIParamsAndGetSize()
        {
            // load view gui parameters
            ViewGUIParamsBase viewParams;
            // With nothing saved for this GUID, applyGUIParamsEx is skipped and the subclass's
            // default size is returned.
            if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters<ViewGUIParamsBase>(formGuid, out viewParams))
                return defaultFormClienSize; // there is no default params

            applyGUIParamsEx(viewParams);

            return viewParams.ClientSize;
        }

        protected virtual ViewGUIParamsBase createViewParams()
        {
            return new ViewGUIParamsBase(this.ClientSize, Enumerable.Empty<ParamsControl>());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            VolatileGUIParametersHelper.Get().SetViewGUIParameters(formGuid, createViewParams(), true);

            base.OnClosing(e);
        }

        #region cancel
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
                // Returning true marks Escape as handled so it goes no further.
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        virtual protected void OnCancel(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        #endregion
    }

    // Класс для наследования формами поиска
    internal abstract class SearchFormBase<T> : VolatileDataBaseForm where T : QuadeDor.StorageObjects.StorageObject
    {
        private readonly Guid _formGuid;

        protected override Guid formGuid { get { return _formGuid; } }
        /// <summary>
        /// Size used until one has been saved under this form's GUID.
        /// </summary>
        protected override Size defaultFormClienSize { get { return new Size(376, 471); } }

        protected SearchFormBase(Guid formGuid)
        {
            _formGuid = formGuid;
        }

        internal abstract bool DoSearch(out T result);
        internal abstract bool DoSearch(out List<T> result);
    }
}
