/*
 * Lays out one horizontal row of expression controls whose results are combined with OR, plus an
 * "OR" button that sits after the last control. Controls join through AddExpressionControl, which
 * places them by their position in the row and the row's index and subscribes to their completion
 * and removal events. Completion is passed on as OnRawCompleted. Removing the last control raises
 * OnRawIsEmpty so the owner can drop the row. The expand button only asks the controller to add
 * another control to this row. The row also evaluates a person, collects descriptors, and packs
 * itself to XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QuadeDor.StorageObjects;
using AM.GUI.Theme;
using System.Xml.Linq;


namespace QuadeDor.GUI
{
    /// <summary>
    /// Набор выражений, объединённых оператором OR
    /// </summary>
    class ExpressonRaw
    {
        internal static readonly int EXPRESSION_HEIGHT = 74;
        internal static readonly int EXPRESSION_WIDTH = 300;

        int _rawIndex;
        ExpressionController _controller;
        Button _expandRawButton;
        List<ExpressionControl> _rawControls;

        internal event EventHandler OnRawCompleted;
        internal event EventHandler OnRawIsEmpty;
        

        void updateExpandButton()
        {
            // The button sits 10 pixels past the last control; with two controls in row 1 it lands
            // at (2*300+10, 74) = (610, 74), and it hides once the row holds five controls.
            _expandRawButton.Location = new Point(_rawControls.Count * EXPRESSION_WIDTH + 10, _rawIndex * EXPRESSION_HEIGHT);
            _expandRawButton.Visible = _rawControls.Count < 5;
        }


        internal bool RawDisabled
        {
            get
            {
                // An empty row counts as disabled, the same as a row whose controls are all
                // inactive.
                if (_rawControls.Count == 0)
                    return true;

                return _rawControls.All(c => c.IsActive == false);
            }
        }

        internal void AppendUsefulDescriptors(List<CustomFieldDescriptor> list)
        {
            _rawControls.ForEach(c => c.AppendDescriptorIfActual(list));
        }

        internal void ChangeIndex(int newIndex)
        {
            _rawIndex = newIndex;
            // Only the vertical position depends on the row index; row 3 puts every control at Top
            // 222.
            _rawControls.ForEach(c => c.Top = _rawIndex * EXPRESSION_HEIGHT);
            updateExpandButton();
        }

        /// <returns>Возможность применить фокус</returns>
        internal bool TryFocusNearTextFilter()
        {
            // Only the first control that implements ITextExpression gets the focus; the result is
            // false when the row has none.
            ITextExpression expr = _rawControls.FirstOrDefault(c => c is ITextExpression) as ITextExpression;
            if (expr != null)
                expr.SetFocusOnText();
            return expr != null;
        }

      
        internal void AddExpressionControl(ExpressionControl control)
        {
            control.OnExpressionCompleted += onExpressionCompleted;
            control.Size = new Size(EXPRESSION_WIDTH, EXPRESSION_HEIGHT);
            // Each new control goes right after the existing ones, so the third control starts at
            // X 600.
            control.Location = new Point(_rawControls.Count * EXPRESSION_WIDTH, _rawIndex * EXPRESSION_HEIGHT);
            control.OnRemove += onExpressionControlRemove;

            _rawControls.Add(control);
            _controller.Controls.Add(control);
            updateExpandButton();
        }

        internal IEnumerable<ExpressionControl> GetExpressions()
        {
            return _rawControls;
        }


        private void onExpressionCompleted(object sender, EventArgs e)
        {
            if (OnRawCompleted != null)
                OnRawCompleted(this, e);
        }

        void onExpressionControlRemove(object sender, EventArgs e)
        {
            ExpressionControl control = sender as ExpressionControl;

            // Ignores senders that are not expression controls or that were already removed from
            // this row.
            if (control == null || !_rawControls.Contains(control))
                return;

            control.OnRemove -= onExpressionControlRemove;
            control.OnExpressionCompleted -= onExpressionCompleted;
            _rawControls.Remove(control);
            _controller.Controls.Remove(control);
            control.Dispose();

            // The button is removed only when the row is empty and OnRawIsEmpty has listeners;
            // otherwise it is moved to follow the remaining controls.
            if (_rawControls.Count == 0 && OnRawIsEmpty != null)
            {
                _controller.Controls.Remove(_expandRawButton);
                OnRawIsEmpty(this, new EventArgs());
            }
            else
            {
                updateExpandButton();
            }

            // Closes the gap left by the removed control; removing the middle one of three puts
            // the others at Left 0 and 300.
            for (int i = 0; i < _rawControls.Count; i++)
                _rawControls[i].Left = i * EXPRESSION_WIDTH;

            VolatileGUIParametersHelper.Get().UpdateRegistry();
        }

        internal ExpressonRaw(ExpressionController controller, int rawIndex, params ExpressionControl[] expressions)
        {
            _rawControls = new List<ExpressionControl>();
            _rawIndex = rawIndex;
            _controller = controller;

            // The button must exist before controls are added, because AddExpressionControl calls
            // updateExpandButton, which moves it.
            _expandRawButton = new ColorizedButton();
            _expandRawButton.Text = account_manager_run.Properties.Resources.GUIExpressionRawOr;
            _expandRawButton.TextAlign = ContentAlignment.MiddleCenter;
            _expandRawButton.UseVisualStyleBackColor = true;
            _expandRawButton.Click += onExpandRaw;
            _expandRawButton.Size = new Size(40, EXPRESSION_HEIGHT);
            _controller.Controls.Add(_expandRawButton);

            expressions.ToList().ForEach(c => AddExpressionControl(c));

            updateExpandButton();
        }

        void onExpandRaw(object sender, EventArgs e)
        {
            _controller.RequestToAddExpressionToRow(this);
        }

        internal bool CheckExpression(Person person)
        {
            // OR semantics: one active control that accepts the person is enough, and an empty or
            // fully inactive row matches nobody.
            return _rawControls.Any(c => c.IsActive && c.CheckPerson(person));
        }
        
        internal XElement PackToXElement()
        {
            // Writes one child per control in row order, including inactive ones.
            return new XElement("ExpressionRaw", _rawControls.Select(e => e.PackToXElement()));
        }
    }
}
