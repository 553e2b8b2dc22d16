using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DRAREREX.Misc;

namespace DebugForm
{
    /// <summary>How an option compares its text: as plain text by a rule, or as a regular expression.</summary>
    public enum Mode { Simple, Regex }

    /// <summary>The part of a message an option looks at.</summary>
    public enum Source { Type, Id, Action, Parameter }

    /// <summary>The plain-text rules; Empty (parameter source only) matches an empty or missing value.</summary>
    public enum TextRuler { Contains, Empty, EndsWith, Equals, StartsWith }

    /// <summary>How loaded settings are applied to the current ones.</summary>
    public enum ApplyModes { None, Skip, Append, Overwrite }

    public interface ICustomService
    {
        void DoServiceRoutine();
    }

    static class GlobalConstants
    {
        internal const int WM_SYSCOMMAND = 0x0112;
        internal const int SC_CLOSE = 0xF060;
    }

    /// <summary>One condition of a filter.</summary>
    public class FilterOption
    {
        public string Text { get; private set; }
        public bool IsEnabled { get; private set; }
        public Mode Mode { get; private set; }
        public Source Source { get; private set; }
        public TextRuler TextRule { get; private set; }
        public string ParameterName { get; private set; }
        public bool Invert { get; private set; }

        public FilterOption(string text, bool enabled, Mode mode, Source source, TextRuler textRule, string parameterName, bool invert)
        {
            Text = text ?? string.Empty;
            IsEnabled = enabled;
            Mode = mode;
            Source = source;
            TextRule = textRule;
            ParameterName = parameterName ?? string.Empty;
            Invert = invert;
        }

        bool isRegex { get { return Source != Source.Parameter && Mode == Mode.Regex; } }

        /// <summary>A parameter option needs its name; a text is needed unless the rule is Empty; a regex must parse.</summary>
        public bool IsValid()
        {
            if (Source == Source.Parameter && ParameterName.Trim().Length == 0) return false;
            if (isRegex)
            {
                try { new Regex(Text); }
                catch (ArgumentException) { return false; }
                return Text.Length > 0;
            }
            return TextRule == TextRuler.Empty ? Source == Source.Parameter : Text.Length > 0;
        }

        public bool Compare(Msg message)
        {
            string value;
            switch (Source)
            {
                case Source.Type: value = message.SourceType; break;
                case Source.Id: value = message.SourceId; break;
                case Source.Action: value = message.Action; break;
                default: value = message.GetParam(ParameterName); break;
            }
            value = value ?? string.Empty;
            bool result;
            if (isRegex) result = Regex.IsMatch(value, Text);
            else
                switch (TextRule)
                {
                    case TextRuler.Empty: result = value.Length == 0; break;
                    case TextRuler.Equals: result = string.Equals(value, Text, StringComparison.OrdinalIgnoreCase); break;
                    case TextRuler.StartsWith: result = value.StartsWith(Text, StringComparison.OrdinalIgnoreCase); break;
                    case TextRuler.EndsWith: result = value.EndsWith(Text, StringComparison.OrdinalIgnoreCase); break;
                    default: result = value.IndexOf(Text, StringComparison.OrdinalIgnoreCase) >= 0; break;
                }
            return result != Invert;
        }

        public FilterOption Clone()
        {
            return new FilterOption(Text, IsEnabled, Mode, Source, TextRule, ParameterName, Invert);
        }
    }

    /// <summary>A named, coloured filter: a message fits when every enabled option matches it.</summary>
    public class CompareFilter
    {
        public string Name { get; private set; }
        public Color Color { get; private set; }
        public List<FilterOption> Options { get; private set; }

        public CompareFilter(string name, Color color, IEnumerable<FilterOption> options)
        {
            Name = name ?? string.Empty;
            Color = color;
            Options = options.ToList();
        }

        public bool Compare(Msg message)
        {
            return Options.Where(o => o.IsEnabled).All(o => o.Compare(message));
        }

        public CompareFilter Clone()
        {
            return new CompareFilter(Name, Color, Options.Select(o => o.Clone()));
        }
    }

    /// <summary>A row of the filter list of SettingsForm.</summary>
    class FilterListItem : ListViewItem
    {
        internal CompareFilter Filter { get; private set; }

        internal FilterListItem(CompareFilter filter) : base(filter.Name)
        {
            AssignFilter(filter);
        }

        internal void AssignFilter(CompareFilter filter)
        {
            Filter = filter;
            Text = filter.Name;
            BackColor = filter.Color;
        }
    }

    /// <summary>The row colours of messages no filter coloured.</summary>
    public class PredefColorsConfig
    {
        public Color InitSetParamsColor { get; private set; }
        public Color CoreCrUpdDelColor { get; private set; }
        public Color CoreDynamicColor { get; private set; }
        public Color CoreSetStateColor { get; private set; }
        public Color DefaultColor { get; private set; }

        public PredefColorsConfig()
            : this(Color.Yellow, Color.Fuchsia, Color.Aqua, Color.SpringGreen, Color.LimeGreen) { }

        public PredefColorsConfig(Color initSetParams, Color coreCrUpdDel, Color coreDynamic, Color coreSetState, Color defaultColor)
        {
            InitSetParamsColor = initSetParams;
            CoreCrUpdDelColor = coreCrUpdDel;
            CoreDynamicColor = coreDynamic;
            CoreSetStateColor = coreSetState;
            DefaultColor = defaultColor;
        }
    }

    /// <summary>A logged message: from the core (react) or to it, when, and its row colour.</summary>
    public class LogData
    {
        public bool IsReact { get; private set; }
        public Msg Message { get; private set; }
        public DateTime Time { get; private set; }
        public Color Color { get; private set; }

        public LogData(bool isReact, Msg message, DateTime time, Color color)
        {
            IsReact = isReact;
            Message = message;
            Time = time;
            Color = color;
        }
    }

    /// <summary>A log row: direction, time, type, id, action, then the chosen parameters.</summary>
    class LogListViewItem : ListViewItem
    {
        internal LogData Data { get; private set; }

        internal LogListViewItem(LogData data, List<string> columns) : base(data.IsReact ? "<-" : "->")
        {
            Data = data;
            BackColor = data.Color;
            SubItems.Add(data.Time.ToString("HH:mm:ss.fff"));
            SubItems.Add(data.Message.SourceType);
            SubItems.Add(data.Message.SourceId);
            SubItems.Add(data.Message.Action);
            foreach (var column in columns)
                SubItems.Add(data.Message.GetParam(column));
        }
    }
}
