using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

// Person search filters the search tabs offer (ExpressionController) and restore
// (ExpressionControl.TryUnpack) that no file declared.
namespace QuadeDor.GUI
{
    /// <summary>The PIN field compared as text, like any other text field.</summary>
    internal class PINCodeFilter : TextFieldFilter
    {
        internal PINCodeFilter(CustomFieldDescriptor descriptor) : base(descriptor) { }
    }

    /// <summary>Persons holding any of a list of card codes.</summary>
    internal class CardsListFilter : ExpressionControl
    {
        readonly TextBox _codes = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Left = 3, Top = 20, Width = 294, Height = 50 };
        HashSet<string> _set = new HashSet<string>();

        internal CardsListFilter() : this(string.Empty) { }

        CardsListFilter(string codes)
        {
            Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            Controls.Add(new Label { Text = Resources.GUIExpressionCardsList, Left = 3, Top = 3, Width = 294 });
            Controls.Add(_codes);
            _codes.TextChanged += (s, e) => _set = new HashSet<string>(_codes.Lines.Select(l => l.Trim()).Where(l => l.Length > 0));
            _codes.Text = codes;
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            string codes;
            filter = extractStringAttribute(data, "cards", false, out codes) ? new CardsListFilter(codes.Replace("\n", Environment.NewLine)) : null;
            return filter != null;
        }

        protected override void appendDataToXElement(XElement root)
        {
            root.Add(new XAttribute("cards", string.Join("\n", _codes.Lines)));
        }

        protected override bool checkPerson(Person person)
        {
            return person.Cards.Any(c => _set.Contains(c.CardCode));
        }
    }

    /// <summary>Persons of a department type (0: no type), or of any other with invert.</summary>
    internal class DepTypeFilter : ExpressionControl
    {
        readonly ComboBox _types = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 3, Top = 22, Width = 200 };
        readonly CheckBox _invert = new CheckBox { Text = Resources.GUIExpressionInvert, Left = 210, Top = 22, Width = 87 };

        class TypeItem
        {
            internal int Index; internal string Name;
            public override string ToString() { return Name; }
        }

        internal DepTypeFilter(int typeIndex, bool invert)
        {
            Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            Controls.Add(new Label { Text = Resources.GUIExpressionDepType, Left = 3, Top = 3, Width = 294 });
            Controls.Add(_types);
            Controls.Add(_invert);
            var root = CoreSingleton.Get().Root;
            _types.Items.Add(new TypeItem { Index = 0, Name = "-" });
            foreach (var type in root.FindAllChildren<DepartmentType>(false).OrderBy(t => t.TypeIndex))
                _types.Items.Add(new TypeItem { Index = type.TypeIndex, Name = type.DrarerexParams.GetParam("name") });
            _types.SelectedItem = _types.Items.Cast<TypeItem>().FirstOrDefault(t => t.Index == typeIndex) ?? _types.Items[0];
            _invert.Checked = invert;
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            int index; bool invert;
            filter = extractIntAttribute(data, "type_index", 0, int.MaxValue, out index) && extractBoolAttribute(data, "invert", out invert)
                ? new DepTypeFilter(index, invert) : null;
            return filter != null;
        }

        protected override void appendDataToXElement(XElement root)
        {
            root.Add(new XAttribute("type_index", ((TypeItem)_types.SelectedItem).Index), new XAttribute("invert", _invert.Checked));
        }

        protected override bool checkPerson(Person person)
        {
            return (person.TypeIndex == ((TypeItem)_types.SelectedItem).Index) != _invert.Checked;
        }
    }

    /// <summary>Persons linked to a work-time schedule (at any time).</summary>
    internal class ScheduleFilter : ExpressionControl
    {
        readonly ComboBox _schedules = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 3, Top = 22, Width = 294 };

        internal ScheduleFilter() : this(Guid.Empty) { }

        ScheduleFilter(Guid scheduleGuid)
        {
            Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            Controls.Add(new Label { Text = Resources.GUIExpressionSchedule, Left = 3, Top = 3, Width = 294 });
            Controls.Add(_schedules);
            var schedules = CoreSingleton.Get().Storage.WTSchedules.OrderBy(s => s.Name).ToArray();
            _schedules.Items.AddRange(schedules);
            _schedules.SelectedItem = schedules.FirstOrDefault(s => s.CoreGuid == scheduleGuid) ?? schedules.FirstOrDefault();
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            string guid; Guid scheduleGuid;
            filter = extractStringAttribute(data, "schedule_guid", true, out guid) && Guid.TryParse(guid, out scheduleGuid)
                ? new ScheduleFilter(scheduleGuid) : null;
            return filter != null;
        }

        protected override void appendDataToXElement(XElement root)
        {
            var schedule = _schedules.SelectedItem as WTSchedule;
            root.Add(new XAttribute("schedule_guid", schedule == null ? string.Empty : schedule.CoreGuid.ToString()));
        }

        protected override bool checkPerson(Person person)
        {
            var schedule = _schedules.SelectedItem as WTSchedule;
            return schedule != null && person.Schedules.Any(l => l.Schedule == schedule);
        }
    }
}
