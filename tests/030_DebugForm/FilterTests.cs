using System.Drawing;
using DebugForm;
using DRAREREX.Misc;
using Xunit;

namespace Tests.DebugFormTests
{
    public class FilterTests
    {
        static FilterOption option(Source source, string text, TextRuler rule = TextRuler.Equals, Mode mode = Mode.Simple,
            string parameter = "", bool invert = false, bool enabled = true)
        {
            return new FilterOption(text, enabled, mode, source, rule, parameter, invert);
        }

        static readonly Msg message = new Msg("MODBUS", "7", "SET_STATE", "alarm");

        [Fact]
        public void AFilterFitsWhenEveryEnabledOptionMatches()
        {
            var filter = new CompareFilter("f", Color.Red, new[]
            {
                option(Source.Type, "modbus"),
                option(Source.Action, "^SET_", mode: Mode.Regex),
                option(Source.Id, "8", enabled: false),
            });
            Assert.True(filter.Compare(message));
            filter.Options.Add(option(Source.Id, "8"));
            Assert.False(filter.Compare(message));
        }

        [Fact]
        public void ParameterRulesAndInversion()
        {
            Assert.True(option(Source.Parameter, "lar", TextRuler.Contains, parameter: "param0").Compare(message));
            Assert.False(option(Source.Parameter, "al", TextRuler.EndsWith, parameter: "param0").Compare(message));
            Assert.True(option(Source.Parameter, "", TextRuler.Empty, parameter: "missing").Compare(message));
            Assert.False(option(Source.Parameter, "al", TextRuler.StartsWith, parameter: "param0", invert: true).Compare(message));
        }

        [Fact]
        public void InvalidOptionsAreRefused()
        {
            Assert.False(option(Source.Action, "(", mode: Mode.Regex).IsValid());
            Assert.False(option(Source.Parameter, "x").IsValid());
            Assert.False(option(Source.Type, "", TextRuler.Empty).IsValid());
            Assert.True(option(Source.Parameter, "", TextRuler.Empty, parameter: "p").IsValid());
        }
    }
}
