/*
 * Edits a single FilterOption in a dialog. initialize fills the source, mode and rule combos with
 * wrapper items, picks defaults and wires every input to onNeedCheckText, which rebuilds a
 * temporary option from the controls on each change to enable Apply only for a valid option and to
 * swap the parameter-name and mode fields. The rule list holds the Empty rule only while the
 * parameter source is selected. The editing constructor restores an existing option into the
 * controls; GetOption returns the option built when Apply was pressed, or null if the dialog
 * closed any other way.
 */
using System;
using System.Windows.Forms;

namespace DebugForm
{
    internal partial class OptionSetupForm : Form
    {
        /// <summary>
        /// Stays null until onApplyBtn runs; both constructors reset it after setting up the
        /// controls.
        /// </summary>
        private FilterOption _resultOption;

        internal void initialize()
        {
            InitializeComponent();

            sourceCombo.Items.AddRange
            (
                new[]
                {
                    new SourceComboItem(Source.Type),
                    new SourceComboItem(Source.Id),
                    new SourceComboItem(Source.Action),
                    new SourceComboItem(Source.Parameter)
                }
            );

            modeCombo.Items.AddRange
            (
                new[] 
                {
                    new ModeComboItem(Mode.Regex),
                    new ModeComboItem(Mode.Simple),
                }
            );

            ruleCombo.Items.AddRange
            (
                new[] 
                {
                    new TextRuleComboItem(TextRuler.Equals),
                    new TextRuleComboItem(TextRuler.Contains),
                    new TextRuleComboItem(TextRuler.StartsWith),
                    new TextRuleComboItem(TextRuler.EndsWith),
                    new TextRuleComboItem(TextRuler.Empty)
                }
            );

            // Every combo needs a selection before the first onNeedCheckText call, because
            // getTempOption reads SelectedItem of each. Defaults: Equals rule, Action source
            // (index 2), Simple mode (index 1).
            ruleCombo.SelectedIndex = 0;
            sourceCombo.SelectedIndex = 2;
            modeCombo.SelectedIndex = 1;

            // Runs once before the handlers are attached to set the initial state; with Action as
            // the source it removes the Empty rule, leaving four rules.
            onNeedCheckText(this, new EventArgs());
            textEdit.TextChanged += new EventHandler(onNeedCheckText);
            sourceCombo.SelectedIndexChanged += new EventHandler(onNeedCheckText);
            modeCombo.SelectedIndexChanged += new EventHandler(onNeedCheckText);
            ruleCombo.SelectedIndexChanged += new EventHandler(onNeedCheckText);
            parameterNameText.TextChanged += new EventHandler(onNeedCheckText);
        }

        internal OptionSetupForm()
        {
            initialize();
            _resultOption = null;
        }

        internal OptionSetupForm(FilterOption option)
        {
            initialize();
            // Source is restored before the rule: when it is the parameter source, the change
            // handler puts the Empty rule back so the rule lookup can match it.
            Utils.SetupComboSelectedItem<SourceComboItem>(sourceCombo, i => i.Source == option.Source);
            Utils.SetupComboSelectedItem<TextRuleComboItem>(ruleCombo, i => i.TextRule == option.TextRule);
            Utils.SetupComboSelectedItem<ModeComboItem>(modeCombo, i => i.Mode == option.Mode);
            textEdit.Text = option.Text;
            enableCheck.Checked = option.IsEnabled;
            invertedCheck.Checked = option.Invert;
            parameterNameText.Text = option.ParameterName;
            _resultOption = null;
        }

        internal FilterOption GetOption()
        {
            return _resultOption;
        }

        /// <summary>
        /// Snapshot of the current control values; each combo must have a selected item, or the
        /// as-cast yields null and the property read throws.
        /// </summary>
        internal FilterOption getTempOption()
        {
            return new FilterOption
            (
                textEdit.Text,
                enableCheck.Checked,
                (modeCombo.SelectedItem as ModeComboItem).Mode,
                (sourceCombo.SelectedItem as SourceComboItem).Source,
                (ruleCombo.SelectedItem as TextRuleComboItem).TextRule,
                parameterNameText.Text,
                invertedCheck.Checked
            );
        }

        private void onNeedCheckText(Object sender, EventArgs e)
        {
            FilterOption tmp = getTempOption();
            applyBtn.Enabled = tmp.IsValid();
            var isParameterSourceSelected = tmp.Source == Source.Parameter;
            parameterNameText.Visible = isParameterSourceSelected;
            parameterNameLabel.Visible = isParameterSourceSelected;
            modeCombo.Visible = !isParameterSourceSelected;
            modeLabel.Visible = !isParameterSourceSelected;

            if (isParameterSourceSelected)
            {
                // Index 4 holds the Empty rule when present; it needs no text, so the text box and
                // its label are hidden.
                textEdit.Visible = (ruleCombo.SelectedIndex != 4);
                textLabel.Visible = (ruleCombo.SelectedIndex != 4);
                // The count check keeps the Empty rule from being added twice when the handler
                // runs repeatedly.
                if (ruleCombo.Items.Count <= 4)
                {
                    ruleCombo.Items.Add(new TextRuleComboItem(TextRuler.Empty));
                }
            }
            else
            {
                textEdit.Visible = true;
                textLabel.Visible = true;
                if (ruleCombo.Items.Count >= 5)
                {
                    ruleCombo.Items.RemoveAt(4);
                    // If Empty was the selected rule, removing it leaves no selection; falling
                    // back to index 0 (Equals) keeps getTempOption working. This assignment
                    // re-enters the handler, which now finds four rules and only refreshes the
                    // visible state.
                    if (ruleCombo.SelectedIndex == -1)
                    {
                        ruleCombo.SelectedIndex = 0;
                    }
                }
            }
        }

        private void onApplyBtn(Object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            _resultOption = getTempOption();
            Close();
        }
    }

    /// <summary>
    /// Combo wrapper items; ToString supplies the enum name the combo displays, and the property
    /// carries the value back to getTempOption.
    /// </summary>
    internal class SourceComboItem
    {
        internal Source Source { get; private set; }
        internal SourceComboItem(Source compareSource)
        {
            Source = compareSource;
        }

        public override string ToString()
        {
            return Source.ToString();
        }
    }

    internal class TextRuleComboItem
    {
        internal TextRuler TextRule { get; private set; }
        internal TextRuleComboItem(TextRuler compareType)
        {
            TextRule = compareType;
        }
        public override string ToString()
        {
            return TextRule.ToString();
        }
    }

    internal class ModeComboItem
    {
        internal Mode Mode { get; private set; }
        internal ModeComboItem(Mode mode)
        {
            Mode = mode;
        }

        public override string ToString()
        {
            return Mode.ToString();
        }
    }
}
