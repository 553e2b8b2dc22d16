/*
 * Base WinForms control for search filter expressions that can be switched on or off, plus an
 * event-args type that carries a list of persons. The active state drives the theme colours, the
 * context-menu wording and CheckPerson, which lets every person through while the filter is off.
 * PackToXElement writes a SearchFilter element with active and type attributes and then lets the
 * subclass add its own data. TryExtractFromXml reads those attributes back, picks the matching
 * filter's TryUnpack by the type name, and restores the active flag only where canActivate allows
 * it. The constructor subscribes to the root settings-changed event and Dispose unsubscribes from
 * it.
 */
using AM.GUI.Theme;
using Settings = AM.GUI.Theme.Settings;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Drawing;

namespace QuadeDor.GUI
{
    internal abstract class ExpressionControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Kept so the IsActive setter can relabel the toggle item and onMenuEnableDisable can swap
        /// its image.
        /// </summary>
        private ToolStripMenuItem _enableDisableMenuItem;
        private bool _isActive;

        #endregion

        #region Interface to override

        /// <summary>
        /// Method ought to work only on GUI thread
        /// </summary>
        protected abstract bool checkPerson(Person person);
        protected abstract void appendDataToXElement(XElement root);

        #endregion

        #region Props

        /// <summary>
        /// The setter recolours the control and relabels the toggle item to offer the opposite
        /// action, so an active filter shows the disable text. It reads _enableDisableMenuItem, so
        /// it must not run before the constructor has created that item.
        /// </summary>
        internal bool IsActive
        {
            get { return _isActive; }
            private set
            {
                BackColor = value 
                    ? Settings.Default.FilterActiveBackColor 
                    : Settings.Default.FilterInactiveBackColor;
                ForeColor = value
                    ? Settings.Default.FilterActiveForeColor
                    : Settings.Default.FilterInactiveForeColor;
                    
                _enableDisableMenuItem.Text = value ? Resources.GUIFilterDisableMenu : Resources.GUIFilterEnableMenu;               
                _isActive = value;
            }
        }

        #endregion

        #region Internal definitions
        /// <summary>
        /// Has the same shape as the framework TryParse methods, so bool.TryParse, int.TryParse and
        /// Guid.TryParse can be passed in directly.
        /// </summary>
        private delegate bool parseFunc<T>(string source, out T result) where T : struct;
        #endregion

        #region Exposured interfaces
        /// <summary>
        /// Check if this person suits criterias given by the expression.
        /// </summary>
        internal bool CheckPerson(Person person)
        {            
            // An inactive filter matches everyone, so turning a filter off never narrows a search.
            return !IsActive || checkPerson(person);
        }

        internal event EventHandler OnRemove;
        internal event EventHandler OnExpressionCompleted;
        protected void onExpressionCompleted(object sender, EventArgs args)
        {
            if (OnExpressionCompleted != null)
            {
                OnExpressionCompleted.Invoke(sender, args);
            }
        }

        /// <summary>
        /// The type attribute holds the runtime type's full name, and TryExtractFromXml compares
        /// against exactly that string, so renaming or moving a filter class makes saved filters
        /// unreadable.
        /// </summary>
        internal XElement PackToXElement()
        {
            var loggedPerson = CoreSingleton.Get().LoggedPerson;

            XElement root = new XElement(
                "SearchFilter",
                new XAttribute("active", IsActive),
                new XAttribute("type", GetType()));

            appendDataToXElement(root);

            return root;
        }


        #endregion

        internal ExpressionControl()
        {
            InitializeComponent();            

            // Must be created before IsActive is first assigned below, because the setter writes
            // this item's text.
            _enableDisableMenuItem = new ToolStripMenuItem(
                Resources.GUIFilterDisableMenu,
                Resources.misc_off,
                onMenuEnableDisable);

            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem(
                    Resources.GUICommonMenuRemove,
                    Resources.misc_cancel,
                    onMenuRemove), 
                _enableDisableMenuItem });
   
            // Paired with the unsubscribe in Dispose so the root does not keep raising events on a
            // disposed control.
            CoreSingleton.Get().Root.OnSettingsChanged += onSettingsChanged;
            // A filter whose canActivate is false starts out inactive.
            IsActive = canActivate;
        }

        /// <summary>
        /// Deactivate the expression if it can no longer be active after settings change
        /// </summary>
        private void onSettingsChanged(object sender, EventArgs e)
        {
            // Only deactivates and never reactivates, so a filter switched off here stays off
            // until the user enables it again. Invoke runs the change on the control's thread,
            // because the setter changes control properties.
            if (IsActive && !canActivate)
            {
                Invoke(new Action(() => { IsActive = false; }));                       
            }
        }

        /// <summary>
        /// This method creates descritors for all expressions that depend on custom fields
        /// Don't override this method unless you don't want to have "lock" functionality in
        /// the expression.
        /// </summary>
        internal virtual void AppendDescriptorIfActual(List<CustomFieldDescriptor> list)
        { }


        private void onMenuRemove(object sender, EventArgs args)
        {
            OnRemove.Raise(this);
        }

        protected virtual bool canActivate
        { get { return true; } }

        /// <summary>
        /// Disabling is always allowed, but enabling is refused while canActivate is false. After
        /// each toggle the new state is passed to UpdateRegistry.
        /// </summary>
        private void onMenuEnableDisable(object sender, EventArgs args)
        {
            if (!IsActive && !canActivate)
                return;

            IsActive = !IsActive;
            _enableDisableMenuItem.Image = IsActive ? Resources.misc_off : Resources.misc_on;

            VolatileGUIParametersHelper.Get().UpdateRegistry();
        }

        #region Extracting data from XML

        /// <summary>
        /// Returns false when the attribute is missing or fails to parse, and result is then
        /// default(T), for example 0 for int or false for bool.
        /// </summary>
        private static bool extractAttribute<T>(XElement data, string attrName, parseFunc<T> func, out T result)
            where T : struct
        {
            result = default(T);

            XAttribute boolAttr = data.Attribute(attrName);
            if (boolAttr == null || !func(boolAttr.Value, out result))
                return false;

            return true;
        }

        protected static bool extractBoolAttribute(XElement data, string attrName, out bool result)
        {
            return extractAttribute<bool>(data, attrName, bool.TryParse, out result);
        }

        /// <summary>
        /// With checkEmpty true, an attribute that is present but empty is rejected and result is
        /// null. With checkEmpty false, an empty string is returned as valid.
        /// </summary>
        protected static bool extractStringAttribute(XElement data, string attrName, bool checkEmpty, out string result)
        {
            XAttribute attr = data.Attribute(attrName);
            if (attr == null || 
                (checkEmpty && string.IsNullOrEmpty(attr.Value)))
            {
                result = null;
                return false;
            }

            result = attr.Value;
            return true;
        }

        /// <summary>
        /// The range is inclusive. With min 1 and max 10, the text "11" parses, but the method
        /// returns false while result still holds 11.
        /// </summary>
        protected static bool extractIntAttribute(XElement data, string attrName, int min, int max, out int result)
        {
            if (!extractAttribute<int>(data, attrName, int.TryParse, out result))
                return false;

            return result >= min && result <= max;
        }

        protected static bool extractGuidAttribute(XElement data, string attrName, out Guid result)
        {
            return extractAttribute<Guid>(data, attrName, Guid.TryParse, out result);
        }

        /// <summary>
        /// Needs both an active and a type attribute, and active must parse as a bool. An
        /// unrecognised type name returns false and leaves control null.
        /// </summary>
        internal static bool TryExtractFromXml(XElement element, out ExpressionControl control)
        {
            control = null;

            XAttribute isActive = element.Attribute("active");
            XAttribute type = element.Attribute("type");
            bool activeBool;
            if (isActive == null || type == null || !bool.TryParse(isActive.Value, out activeBool))
                return false;

            bool success = false;
            if (type.Value == typeof(AccessLevelFilter).ToString())
            {
                success = AccessLevelFilter.TryUnpack(element, out control);
            }
            if (type.Value == typeof(AccessPointFilter).ToString())
            {
                success = AccessPointFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(BitFieldFilter).ToString())
            {
                success = BitFieldFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(CardsFilter).ToString())
            {
                success = CardsFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(CardsListFilter).ToString())
            {
                success = CardsListFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(DepTypeFilter).ToString())
            {
                success = DepTypeFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(CoreFieldFilter).ToString())
            {
                success = CoreFieldFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(CustomValuesFieldFilter).ToString())
            {
                success = CustomValuesFieldFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(DateTimeFieldFilter).ToString())
            {
                success = DateTimeFieldFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(DepartmentFilter).ToString())
            {
                success = DepartmentFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(TextFieldFilter).ToString())
            {
                success = TextFieldFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(CoreRegionFilter).ToString())
            {
                success = CoreRegionFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(TempAccessLevelFilter).ToString())
            {
                success = TempAccessLevelFilter.TryUnpack(element, out control);
            }
            else if (type.Value == typeof(ScheduleFilter).ToString())
            {
                success = ScheduleFilter.TryUnpack(element, out control);
            }

            if (success)
            {
                // A saved active flag is ignored when the filter cannot currently be activated, so
                // "true" loads as inactive in that case.
                control.IsActive = activeBool && control.canActivate;
            }

            return success;
        }


        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CoreSingleton.Get().Root.OnSettingsChanged -= onSettingsChanged;
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private IContainer components = null;

        private void InitializeComponent()
        {           
            this.SuspendLayout();
            // 
            // ExpressionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = AM.GUI.Theme.Settings.Default.FilterActiveBackColor;
            this.ForeColor = AM.GUI.Theme.Settings.Default.FilterActiveForeColor;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "ExpressionControl";
            this.Size = new Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);

            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// Carries a list of persons. The constructor stores the caller's list reference itself rather
    /// than a copy.
    /// </summary>
    internal class SearchResultsArgs: EventArgs 
    {
        internal List<Person> Result { get; private set; }

        internal SearchResultsArgs(List<Person> reuslt)
	    {
            Result = reuslt;
	    }
    }
}
