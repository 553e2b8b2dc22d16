/*
 * Builds and reads back a WinForms editor for reader actions and their parameters, and makes a
 * hashed id for a reader core. FillView makes one tab per action. Each tab holds an eight-column
 * TableLayoutPanel that FillProperties fills with a read-only name box and an input from
 * GetFunctionControl for each parameter, followed by a button wired to the caller's handler. Every
 * input is named after its parameter Id, and that name is the only link FillParams uses to copy
 * edited values back into the Param objects and setupParams uses to push stored values into the
 * controls. WhereReader decides which actions count as card-reading ones.
 */
using System.Security.Cryptography;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace common.readers.amext.utils
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Hashes the type, a dash, the id and the suffix as UTF-8 with SHA-1, then joins the 20
        /// bytes as uppercase hex. Format "X" has no zero padding, so a byte of 0x0A gives "A"
        /// rather than "0A", and the string runs from 20 to 40 characters.
        /// </summary>
        internal static string GetUid(this AM.Extension.Infrastructure.ICoreConnector core, string suffix)
        {
            string source = core.ReaderCoreType + "-" + core.ReaderCoreId + suffix;
            byte[] aSBits = Encoding.UTF8.GetBytes(source);
            return SHA1.Create().ComputeHash(aSBits).Aggregate("", (x, y) => x + y.ToString("X"));
        }
        /// <summary>
        /// Rebuilds the panel with one 30-pixel row per parameter. A read-only TextBox showing the
        /// name spans columns 0 to 3 and the input spans columns 4 to 7, so the panel needs the
        /// eight columns FillView gives it. An empty array leaves zero rows.
        /// </summary>
        internal static void FillProperties(this TableLayoutPanel panel, dralaria.dralaria_extlib.models.Param[] @params)
        {
            // Old controls are disposed before the collection is cleared, so they are released and
            // not just detached.
            foreach (var p in panel.Controls.OfType<Control>()) p.Dispose();
            panel.Controls.Clear();
            panel.RowStyles.Clear();
            panel.RowCount = @params.Length;
            for (int i = 0; i < panel.RowCount; i++)
            {
                panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
                var param = @params[i];
                var lbl = new TextBox()
                {
                    Text = param.Name,
                    Dock = DockStyle.Fill,
                    ReadOnly = true
                };
                var txt = param.GetFunctionControl();
                panel.SetColumnSpan(lbl, 4);
                panel.SetColumnSpan(txt, 4);
                panel.Controls.Add(lbl, 0, i);
                panel.Controls.Add(txt, 4, i);
            }
        }
        /// <summary>
        /// Picks the input by constraint: a drop-down list limited to the enumeration items, or a
        /// free TextBox. Either way the control's Name is the parameter Id, which FillParams and
        /// setupParams use to find it again.
        /// </summary>
        internal static Control GetFunctionControl(this dralaria.dralaria_extlib.models.Param param)
        {
            if (param.EnumConstraint != null)
            {
                var cb = new ComboBox
                {
                    Name = param.Id,
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    Dock = DockStyle.Fill,
                };
                cb.Items.AddRange(param.EnumConstraint.Items);
                var defaultStr = param.EnumConstraint.Default?.ToString();
                // Matches the default by its string form, so a default of 3 selects the item whose
                // Value prints as "3" even if the types differ. No match, or a null default,
                // leaves nothing selected (index -1).
                var defaultItem = param.EnumConstraint.Items.FirstOrDefault(i => i.Value.ToString() == defaultStr);
                cb.SelectedIndex = (defaultItem == null) ? -1 : cb.Items.IndexOf(defaultItem);
                return cb;
            }
            else
            {
                // Text prefers DefaultValue, falls back to the current Value, and is empty when
                // both are null.
                return new TextBox()
                {
                    Name = param.Id,
                    Text = (param.DefaultValue ?? param.Value)?.ToString() ?? "",
                    Dock = DockStyle.Fill
                };
            }
        }
        /// <summary>
        /// Replaces all tabs with one per action for the given reader kind. The handler is attached
        /// to each action's button, whose Name carries the action Id.
        /// </summary>
        internal static void FillView(this TabControl tabControl, common.readers.amext.models.Reader reader, EventHandler handler, common.readers.amext.models.ReaderKind readerKind)
        {
            foreach (var p in tabControl.TabPages.OfType<TabPage>()) p.Dispose();
            tabControl.TabPages.Clear();
            // Card-reading actions (see WhereReader) show only for CardReader, every other action
            // only for the other kinds, so each action appears on exactly one kind of view.
            var toDisplay = (readerKind == common.readers.amext.models.ReaderKind.CardReader)
                ? reader.Actions.WhereReader().ToArray()
                : reader.Actions.Except(reader.Actions.WhereReader()).ToArray();
            // Except is a set operation, so duplicate non-card actions appear only once. Tabs are
            // built first and added together by the AddRange at the end.
            var toLoad = new TabPage[toDisplay.Length];
            for (int i = 0; i < toDisplay.Length; i++)
            {
                var action = toDisplay[i];
                var tabPage = new TabPage
                {
                    Name = action.Id,
                    Text = action.Name,
                    AutoScroll = true
                };
                var layout = new TableLayoutPanel()
                {
                    Dock = DockStyle.Top,
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink
                };
                layout.ColumnCount = 8;
                // Gives eight equal columns of 12.5 percent each, matching the 0-3 and 4-7 split
                // that FillProperties uses.
                layout.FillStyleColumn(8);
                layout.FillProperties(action.Input);
                var script = new Button()
                {
                    Name = action.Id,
                    Text = action.Name,
                    Dock = DockStyle.Fill
                };
                script.Click += handler;
                // FillProperties set RowCount to the parameter count, so the button goes in the
                // row just after the last parameter and spans all eight columns. For example,
                // three inputs put the button in row 3.
                layout.RowCount++;
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                layout.SetColumnSpan(script, layout.ColumnCount);
                layout.Controls.Add(script, 0, layout.RowCount - 1);
                // A trailing empty row sized at 100 percent takes any leftover space below the
                // button.
                layout.RowCount++;
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
                tabPage.Controls.Add(layout);
                toLoad[i] = tabPage;
            }
            tabControl.TabPages.AddRange(toLoad);
        }
        /// <summary>
        /// Lazily yields, in input order, each reaction whose Output has both a "card" and a
        /// "facility" parameter. A reaction with only one of them is left out.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<dralaria.dralaria_extlib.models.Reaction> WhereReader(this System.Collections.Generic.IEnumerable<dralaria.dralaria_extlib.models.Reaction> reactions)
        {
            foreach (var reaction in reactions)
            {
                if (reaction.Output.Any(x => x.Id == "card"))
                {
                    if (reaction.Output.Any(x => x.Id == "facility"))
                    {
                        yield return reaction;
                    }
                }
            }
        }
        /// <summary>
        /// Appends columnCount equal percentage styles, so 8 gives 12.5 each. Existing styles are
        /// not cleared, and 0 adds nothing.
        /// </summary>
        internal static void FillStyleColumn(this TableLayoutPanel lp, int columnCount)
        {
            for (int i = 0; i < columnCount; i++) lp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / columnCount));
        }
        /// <summary>
        /// Walks the control tree depth first. For each control whose Name equals a parameter Id,
        /// it writes the value into that Param object itself and adds it to the result. The
        /// caller's array is therefore changed too, and the result follows control order, not
        /// parameter order. A matched control's children are not searched, but an unmatched control
        /// with children is searched recursively.
        /// </summary>
        internal static dralaria.dralaria_extlib.models.Param[] FillParams(this Control control, dralaria.dralaria_extlib.models.Param[] @params)
        {
            var result = new System.Collections.Generic.List<dralaria.dralaria_extlib.models.Param>();
            foreach (Control item in control.Controls)
            {
                if (@params.Any(x => x.Id == item.Name))
                {
                    if (item is ComboBox cb)
                    {
                        // A selected item gives its typed Value; with nothing selected, the
                        // ComboBox Text is used instead.
                        if (cb.SelectedIndex != -1)
                        {
                            var param = @params.First(x => x.Id == item.Name);
                            param.Value = (cb.Items[cb.SelectedIndex] as dralaria.dralaria_extlib.models.EnumerationItem).Value;
                            result.Add(param);
                        }
                        else
                        {
                            var param = @params.First(x => x.Id == item.Name);
                            param.Value = item.Text;
                            result.Add(param);
                        }
                    }
                    else
                    {
                        // Any other matching control, such as the TextBox from GetFunctionControl,
                        // contributes its Text as a string.
                        var param = @params.First(x => x.Id == item.Name);
                        param.Value = item.Text;
                        result.Add(param);
                    }
                }
                else
                {
                    if (item.Controls.Count > 0)
                    {
                        result.AddRange(FillParams(item, @params));
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Pushes stored values into the editor: reader properties first, then the action's input
        /// parameters. When an Id appears in both, the input value is applied last.
        /// </summary>
        internal static void SetupParams(this Control control, common.readers.amext.models.ReaderRequest readerRequest)
        {
            foreach (var property in readerRequest.Properties)
            {
                control.setupParams(property);
            }
            foreach (var param in readerRequest.Action.Input)
            {
                control.setupParams(param);
            }
        }
        /// <summary>
        /// Searches the controls under control for the one named p.Id. A matching ComboBox gets the
        /// index of the last item whose Value equals p.Value, and keeps its current selection if
        /// none does. Any other matching control gets p.Value as its text.
        /// </summary>
        private static void setupParams(this Control control, dralaria.dralaria_extlib.models.Param p)
        {
            foreach (Control c in control.Controls)
            {
                if (c is ComboBox cb && cb.Name == p.Id)
                {
                    for (int ci = 0; ci < cb.Items.Count; ci++)
                    {
                        if (cb.Items[ci] is dralaria.dralaria_extlib.models.EnumerationItem item)
                        {
                            if (item.Value.Equals(p.Value)) cb.SelectedIndex = ci;
                        }
                    }
                    // break and return end only this level of the search; callers higher in the
                    // recursion carry on with their own loops.
                    break;
                }
                else
                {
                    if (c.Name == p.Id)
                    {
                        c.Text = p.Value.ToString();
                        return;
                    }
                    // When a control matches neither way, the search goes down into child
                    // controls. This is how values reach inputs nested in the tab pages and layout
                    // panels that FillView builds.
                    foreach (Control child in control.Controls)
                    {
                        setupParams(child, p);
                    }
                }
            }
        }
    }
}
