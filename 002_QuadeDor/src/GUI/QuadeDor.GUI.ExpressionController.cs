/*
 * A user control that keeps an ordered list of expression rows, each holding filter controls, and
 * searches persons that satisfy every enabled row. The add button and the rows themselves open a
 * selection dialog whose choice is turned into a filter control by tryGetFilterControl. Rows raise
 * completed and empty events, which the controller uses to move focus or to drop the row, renumber
 * the rest and move its own controls below them. A search runs the enabled rows over all persons
 * in storage, keeps the visible matches, cuts them to the limit chosen in the combo, updates the
 * label and raises OnSearchCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
  partial class ExpressionController : UserControl, IPersonSearchController
  {
    /// <summary>
    /// Carries the visible matches after the limit is applied; onCalcResult returns before
    /// searching when nothing is subscribed.
    /// </summary>
    internal event EventHandler<SearchResultsArgs> OnSearchCompleted;


    /// <summary>
    /// List position matches the index given to each row; onRawIsEmpty renumbers after a removal to
    /// keep that true.
    /// </summary>
    List<ExpressonRaw> _expressionRaws = new List<ExpressonRaw>();


    public ExpressionController()
    {
      InitializeComponent();
      // Index 0 is the "100" entry, so a new control starts with a limit of 100.
      searchLimitCombo.SelectedIndex = 0;
    }


    /// <summary>
    /// Hands out the internal list itself, typed as IEnumerable.
    /// </summary>
    public IEnumerable<ExpressonRaw> GetExpressionRaws()
    {
      return _expressionRaws;
    }


    public IEnumerable<List<ExpressionControl>> GetExpressions()
    {
      // The Select is lazy, so each row's expressions are copied into a new list only when the
      // result is enumerated.
      return _expressionRaws.Select(r => new List<ExpressionControl>(r.GetExpressions()));
    }



    /// <summary>
    /// Returns false when the dialog is cancelled, a combo descriptor has no possible values, or
    /// the DBType is not handled; otherwise returns true with the new control.
    /// </summary>
    bool tryGetFilterControl(out ExpressionControl control)
    {
      control = null;

      var selForm = new FilterSelectionForm();
      if (selForm.ShowDialog() != DialogResult.OK)
        return false;

      if (selForm.SelectedDescriptor != null)
      {
        // PIN-code and combo descriptors are tested before the DBType switch, so they never get a
        // type-based filter.
        if (selForm.SelectedDescriptor is PersonFieldPINCodeDescriptor)
          control = new PINCodeFilter(selForm.SelectedDescriptor);
        else if (selForm.SelectedDescriptor is PersonFieldComboDescriptor)
        {
          var customValuesDesc = selForm.SelectedDescriptor as PersonFieldComboDescriptor;
          // A combo descriptor whose PossibleValues is null or empty yields no control at all.
          if (customValuesDesc.PossibleValues != null && customValuesDesc.PossibleValues.Count > 0)
            control = new CustomValuesFieldFilter(customValuesDesc);
          else
            return false;
        }
        else switch (selForm.SelectedDescriptor.DBType)
          {
            case FieldDBTypes.String:
              control = new TextFieldFilter(selForm.SelectedDescriptor);
              break;
            case FieldDBTypes.DateTime:
              control = new DateTimeFieldFilter(selForm.SelectedDescriptor);
              break;
            case FieldDBTypes.Boolean:
              control = new BitFieldFilter(selForm.SelectedDescriptor);
              break;
            case FieldDBTypes.Integer:
              control = new IntFieldFilter(selForm.SelectedDescriptor);
              break;
            default:
              return false;
          }
      }
      else
      {
        // With no descriptor the choice is a core field name; any name not listed here falls
        // through to the generic CoreFieldFilter.
        if (selForm.SelectedCoreField == "cards")
          control = new CardsFilter();
        else if (selForm.SelectedCoreField == "cardsList")
          control = new CardsListFilter();
        else if (selForm.SelectedCoreField == "depTypeIndex")
          control = new DepTypeFilter(0, false);
        else if (selForm.SelectedCoreField == "reader")
          control = new AccessPointFilter();
        else if (selForm.SelectedCoreField == "level")
          control = new AccessLevelFilter();
        else if (selForm.SelectedCoreField == "levels_times")
          control = new TempAccessLevelFilter();
        else if (selForm.SelectedCoreField == "area_id")
          control = new CoreRegionFilter();
        else if (selForm.SelectedCoreField == "department")
          control = new DepartmentFilter(null, false);
        else if (selForm.SelectedCoreField == "schedule_id")
          control = new ScheduleFilter();
        else
          control = new CoreFieldFilter(selForm.SelectedCoreField);
      }
      return true;
    }


    /// <summary>
    /// Adds the new filter to the given row; nothing changes if the dialog is cancelled or gives no
    /// control.
    /// </summary>
    internal void RequestToAddExpressionToRow(ExpressonRaw sourceRaw)
    {
      ExpressionControl newControl;
      if (tryGetFilterControl(out newControl))
        sourceRaw.AddExpressionControl(newControl);
    }



    void relocateMiscControls()
    {
      // Rows are stacked at EXPRESSION_HEIGHT plus one pixel each; with no rows the limit controls
      // sit at top 10, and the buttons and label follow 5 pixels below.
      var miscControlsTop = _expressionRaws.Count * (ExpressonRaw.EXPRESSION_HEIGHT + 1) + 10;
      searchLimitLabel.Top = miscControlsTop;
      searchLimitCombo.Top = miscControlsTop;
      addExpressionButton.Top = searchLimitLabel.Bottom + 5;
      searchButton.Top = searchLimitLabel.Bottom + 5;
      searchResultsLabel.Top = addExpressionButton.Bottom + 5;
    }
    
    internal void SetupExpression(List<List<ExpressionControl>> initialControls)
    {
      if (initialControls != null)
      {
        // Each row's index is the list count just before it is added, so rows are numbered in the
        // order of initialControls.
        initialControls.ForEach(c => _expressionRaws.Add(new ExpressonRaw(this, _expressionRaws.Count, c.ToArray())));
        _expressionRaws.ForEach(r => r.OnRawCompleted += onSomeRawCompleted);
        _expressionRaws.ForEach(r => r.OnRawIsEmpty += onRawIsEmpty);
      }
      relocateMiscControls();
    }

    void onAddExpressionRaw(object sender, EventArgs e)
    {
      ExpressionControl initialControl;
      if (tryGetFilterControl(out initialControl))
      {
        // The new row takes the next free index, and both handlers are attached before it joins
        // the list.
        var newRaw = new ExpressonRaw(this, _expressionRaws.Count, new ExpressionControl[] { initialControl });
        newRaw.OnRawCompleted += onSomeRawCompleted;
        newRaw.OnRawIsEmpty += onRawIsEmpty;
        _expressionRaws.Add(newRaw);
        relocateMiscControls();
      }
    }

    /// <summary>
    /// After a row finishes input, focus moves to the first later row that can focus a text filter;
    /// Any stops at the first success.
    /// </summary>
    void onSomeRawCompleted(object sender, EventArgs e)
    {
      var senderRow = sender as ExpressonRaw;
      if (_expressionRaws.Count > 0 && senderRow != null && _expressionRaws.Contains(senderRow))
      {
        var index = _expressionRaws.IndexOf(senderRow);
        // If this is the last row, or no later row takes focus, the search button gets focus.
        if ((index == _expressionRaws.Count - 1) || // is Last raw
          (!_expressionRaws.Skip(index + 1).Any(r => r.TryFocusNearTextFilter()))) // can't focus next row
          searchButton.Focus();
      }
    }

    /// <summary>
    /// Removes a row and renumbers the rest, e.g. removing index 1 of three rows turns the old
    /// index 2 into 1.
    /// </summary>
    void onRawIsEmpty(object sender, EventArgs e)
    {
      var senderRow = sender as ExpressonRaw;
      if (_expressionRaws.Contains(senderRow))
      {
        senderRow.OnRawIsEmpty -= onRawIsEmpty;
        _expressionRaws.Remove(senderRow);

        for (int i = 0; i < _expressionRaws.Count; i++)
          _expressionRaws[i].ChangeIndex(i); // on raw removed we need to change indexes of other raws

        relocateMiscControls();
      }
    }

    /// <summary>
    /// Example: 300 found, 250 visible, limit 100 gives the prefix with 300, the available text
    /// with 50, and the first-shown text with 100; with no limit "-" is shown, and 0 found gives
    /// only the empty text.
    /// </summary>
    void updateNotificationText(int totalFound, int visibleCount, int? limit)
    {
      if (totalFound == 0)
      {
        searchResultsLabel.Text = account_manager_run.Properties.Resources.GUIExpressionSearchResultEmpty;
        return;
      }

      var builder = new System.Text.StringBuilder(account_manager_run.Properties.Resources.GUIExpressionSearchResultPrefix);
      builder.Append(totalFound);
      if (totalFound - visibleCount > 0)
        builder.AppendFormat(account_manager_run.Properties.Resources.GUIExpressionSearchResultAvaliableFormat, totalFound - visibleCount);
      if (!limit.HasValue)
        builder.AppendFormat(account_manager_run.Properties.Resources.GUIExpressionSearchResultFirstShownFmt, "-");
      else if (visibleCount > limit.Value)
        builder.AppendFormat(account_manager_run.Properties.Resources.GUIExpressionSearchResultFirstShownFmt, limit.Value);

      searchResultsLabel.Text = builder.ToString();
    }


    /// <summary>
    /// Works with the combo index, not the number of persons: indexes 0 to 4 stand for 100 to 5000,
    /// and the last entry for no limit.
    /// </summary>
    internal int SearchLimit
    {
      get
      {
        return searchLimitCombo.SelectedIndex;
      }
      set
      {
        searchLimitCombo.SelectedIndex = value;
      }
    }


    void onCalcResult(object sender, EventArgs e)
    {
      // Disabled rows are ignored; with none enabled the label asks for criteria and no search
      // runs.
      var actualRows = _expressionRaws.Where(r => !r.RawDisabled).ToList();
      if (actualRows.Count == 0)
      {
        searchResultsLabel.Text = account_manager_run.Properties.Resources.GUIExpressionSearchCritNotSet;
        return;
      }
      if (OnSearchCompleted == null)
        return;

      var calcTime = new Stopwatch();
      calcTime.Start();
      // PLINQ without AsOrdered does not keep storage order, so which persons fall inside the
      // limit may differ between runs.
      var validPersons = CoreSingleton.Get().Storage.Persons.AsParallel().Where(p => actualRows.All(r => r.CheckExpression(p))).ToList();
      calcTime.Stop();
      Trace.WriteLine(string.Format("am: search completed by: {0}", calcTime.ElapsedMilliseconds));
      // The total count includes persons without an owner or not visible to the user; only visible
      // ones are returned.
      var visibleValidPersons = validPersons.FindAll(p => (p.Owner != null) && p.Owner.IsVisibleForUser);

      const int SEARCH_LIMIT_100 = 100;
      const int SEARCH_LIMIT_250 = 250;
      const int SEARCH_LIMIT_500 = 500;
      const int SEARCH_LIMIT_1000 = 1000;
      const int SEARCH_LIMIT_5000 = 5000;
      const int SEARCH_LIMIT_50000 = 50000;

      bool haveLimit = true;
      int actualLimit;
      switch (searchLimitCombo.SelectedIndex)
      {
        case 0:
          actualLimit = SEARCH_LIMIT_100;
          break;
        case 1:
          actualLimit = SEARCH_LIMIT_250;
          break;
        case 2:
          actualLimit = SEARCH_LIMIT_500;
          break;
        case 3:
          actualLimit = SEARCH_LIMIT_1000;
          break;
        case 4:
          actualLimit = SEARCH_LIMIT_5000;
          break;
        // Covers the no-limit entry and an empty selection; the label reports no limit, yet
        // results are still cut at 50000.
        default:
          actualLimit = SEARCH_LIMIT_50000;
          haveLimit = false;
          break;
      }

      updateNotificationText(validPersons.Count, visibleValidPersons.Count, haveLimit ? actualLimit : (int?)null);

      if (OnSearchCompleted != null)
        OnSearchCompleted(this, new SearchResultsArgs(visibleValidPersons.Count > actualLimit ? visibleValidPersons.GetRange(0, actualLimit) : visibleValidPersons));
    }


    /// <summary>
    /// Returns null when no row is enabled, so callers can tell "no criteria" from a failed match.
    /// </summary>
    public bool? CheckSinglePerson(Person person)
    {
      var actualRows = _expressionRaws.Where(r => !r.RawDisabled).ToList();
      if (actualRows.Count == 0)
        return null;

      return actualRows.All(r => r.CheckExpression(person));
    }

    public void BreakNotificationText()
    {
      searchResultsLabel.Text = account_manager_run.Properties.Resources.GUIExpressionSearchWasModified;
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }



    /// <summary>
    /// Keeps the first descriptor for each DBName, in the order the rows appended them.
    /// </summary>
    public IEnumerable<CustomFieldDescriptor> GetUniqueDescriptors()
    {
      var descriptors = new List<CustomFieldDescriptor>();
      _expressionRaws.ForEach(r => r.AppendUsefulDescriptors(descriptors));
      return descriptors.GroupBy(d => d.DBName).Select(g => g.First());
    }
  }
}
